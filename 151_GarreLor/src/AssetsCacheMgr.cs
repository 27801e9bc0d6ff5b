/*
 * Keeps one shared map from path strings to arbitrary objects, created on first access through
 * Instance. Callers add, query, read and remove entries by path, and null or empty paths are
 * treated as absent everywhere.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarreLor
{
    class AssetsCacheMgr
    {
        #region singleton

        static AssetsCacheMgr instance = null;
        public static AssetsCacheMgr Instance
        {
            get
            {
                if (instance == null)
                    instance = new AssetsCacheMgr();
                return instance;

            }
        }
        #endregion

        private Dictionary<string, System.Object> m_DicAssetCaches = new Dictionary<string, System.Object>();

        /// <summary>
        /// Returns null both for a missing path and for a path stored with null, so IsInAssetsCache
        /// is needed to tell these apart.
        /// </summary>
        public System.Object GetAssetCache(string path)
        {
            System.Object ta = null;

            if (!string.IsNullOrEmpty(path) && m_DicAssetCaches.ContainsKey(path))
            {
                ta = m_DicAssetCaches[path];
            }

            return ta;
        }

        public void RemoveAssetCache(string path)
        {
            if (!string.IsNullOrEmpty(path) && m_DicAssetCaches.ContainsKey(path))
            {
                m_DicAssetCaches.Remove(path);
            }
        }

        public bool IsInAssetsCache(string path)
        {
            return (!string.IsNullOrEmpty(path) && m_DicAssetCaches.ContainsKey(path));
        }


        public void AddAssetCache(string path, System.Object data)
        {
            if (string.IsNullOrEmpty(path))
                return;

            // Assigning through the indexer replaces any existing entry for the same path instead
            // of throwing.
            m_DicAssetCaches[path] = data;
        }
    }
}
