using UnityEngine;

namespace UI.PopUps
{
    /// <summary>
    /// Base of the pop-ups: opens and closes the content window while this object stays active.
    /// </summary>
    public class PopUpBehaviour : MonoBehaviour
    {
        public GameObject content;

        public bool isShowing
        {
            get { return content.activeSelf; }
        }

        public virtual void Enable()
        {
            content.SetActive(true);
        }

        public virtual void Disable()
        {
            content.SetActive(false);
        }
    }
}
