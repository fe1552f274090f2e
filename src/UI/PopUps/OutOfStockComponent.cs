using System.Collections;
using UnityEngine;

namespace UI.PopUps
{
    /// <summary>
    /// Marker shown for a moment over a required monkey that no room has in stock.
    /// </summary>
    public class OutOfStockComponent : PopUpBehaviour
    {
        public static OutOfStockComponent Instance;

        public float showTime = 1.5f;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The position is local to the content's parent, which is the buttons' parent.
        /// </summary>
        public void Show(Vector3 localPosition, Vector3 offset)
        {
            content.transform.localPosition = localPosition + offset;
            StopAllCoroutines();
            Enable();
            StartCoroutine(HideCoroutine());
        }

        private IEnumerator HideCoroutine()
        {
            yield return new WaitForSeconds(showTime);
            Disable();
        }
    }
}
