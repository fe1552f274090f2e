using UnityEngine;

namespace Misc.Singletons
{
    /// <summary>
    /// Singleton whose object survives scene loads.
    /// </summary>
    public class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour
    {
        private void Awake()
        {
            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}
