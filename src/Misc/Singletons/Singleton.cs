using UnityEngine;

namespace Misc.Singletons
{
    /// <summary>
    /// MonoBehaviour with one instance in the scene, reachable through Instance.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                // Found on first read, since other objects read it from their own Awake and Start;
                // this also covers subclasses whose own Awake hides the one below.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = FindObjectOfType<T>(true);
                    }
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this as T;
        }
    }
}
