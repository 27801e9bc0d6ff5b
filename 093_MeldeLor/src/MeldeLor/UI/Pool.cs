using System.Collections.Generic;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Reusable copies of one prefab kept under a root object; every copy is named after the pool,
    /// which is how PoolManager finds the pool an object returns to.
    /// </summary>
    internal class Pool
    {
        private readonly string _name;
        private readonly GameObject _prefab;
        private readonly GameObject _root;
        private readonly Stack<GameObject> _free = new Stack<GameObject>();

        public Pool(string name, GameObject prefab, GameObject root)
        {
            _name = name;
            _prefab = prefab;
            _root = root;
        }

        public GameObject GetObjectFromPool(bool autoActive)
        {
            GameObject go = null;
            while (_free.Count > 0 && go == null) go = _free.Pop();
            if (go == null)
            {
                go = Object.Instantiate(_prefab, _root != null ? _root.transform : null, false);
                go.name = _name;
            }
            go.SetActive(autoActive);
            return go;
        }

        public void ReturnObjectToPool(GameObject go)
        {
            go.SetActive(false);
            if (_root != null) go.transform.SetParent(_root.transform, false);
            _free.Push(go);
        }
    }
}
