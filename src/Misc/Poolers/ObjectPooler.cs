using System.Collections.Generic;
using UnityEngine;

namespace Misc.Poolers
{
    /// <summary>
    /// Keeps instances of pooledObject made ahead under this object and hands out inactive ones.
    /// </summary>
    public class ObjectPooler : MonoBehaviour
    {
        public GameObject pooledObject;
        public int pooledAmount = 10;

        private readonly List<GameObject> _pool = new List<GameObject>();

        private void Awake()
        {
            for (int i = 0; i < pooledAmount; i++)
            {
                CreatePooledObject();
            }
        }

        /// <summary>
        /// The object comes back inactive; the caller places it and activates it. An inactive
        /// object counts as free, and the pool grows when every one is in use.
        /// </summary>
        public GameObject GetPooledGameObject()
        {
            foreach (var pooled in _pool)
            {
                if (!pooled.activeSelf)
                {
                    return pooled;
                }
            }

            return CreatePooledObject();
        }

        private GameObject CreatePooledObject()
        {
            GameObject pooled = Instantiate(pooledObject, transform);
            pooled.SetActive(false);
            _pool.Add(pooled);
            return pooled;
        }
    }
}
