/*
 * Keeps object pools by name. InitPool registers a name once and ignores later calls with the same
 * name, and GetObjectFromPool returns null for an unknown name. ReturnObjectToPool finds the pool
 * by the object's own name, so an object whose name matches no pool is destroyed instead of
 * pooled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MeldeLor.UI
{
    internal class PoolManager
    {
        private readonly Dictionary<string, Pool> _poolDict = new Dictionary<string, Pool>();

        public void InitPool(string poolName, GameObject prefab, GameObject rootObj)
        {
            if (_poolDict.ContainsKey(poolName)) return;
            _poolDict[poolName] = new Pool(poolName, prefab, rootObj);
        }

        public GameObject GetObjectFromPool(string poolName, bool autoActive = true)
        {
            return !_poolDict.ContainsKey(poolName) ? null : _poolDict[poolName].GetObjectFromPool(autoActive);
        }

        public void ReturnObjectToPool(GameObject go)
        {
            var key = go.name;
            Pool pool;
            if (_poolDict.TryGetValue(key, out pool))
            {
                pool.ReturnObjectToPool(go);
            }
            else
            {
                Object.Destroy(go);
            }
        }
    }
}
