/*
 * Maps a path to a LoadObject that records a loaded object and its LoadStatus. SaveAssetCache
 * creates or updates an entry, GetLoadStatus reports the status, and the remove methods drop one
 * entry or all of them. Null or empty paths are never stored or found.
 */
using System.Collections.Generic;


namespace ABFactory
{
    /// <summary> 
    /// AssetBundle资源缓存，包含AssetBundle的状态及实例化的对象列表。
    /// </summary>
    class AssetsCacheMgr
    {
        Dictionary<string, LoadObject> m_DicAssetCaches;

        public AssetsCacheMgr()
        {
            m_DicAssetCaches = new Dictionary<string, LoadObject>();
        }

        /// <summary> 
        /// 获取路径对应的 AssetBundle 缓存对象
        /// </summary>
        public LoadObject GetAssetCache(string path)
        {
            LoadObject ab = null;

            if (IsInAssetsCache(path))
                ab = m_DicAssetCaches[path];

            return ab;
        }


        /// <summary>
        /// Unknown paths read as Waiting, the same status a new LoadObject starts with.
        /// </summary>
        public LoadStatus GetLoadStatus(string path)
        {
            LoadObject ab = GetAssetCache(path);
            if (ab == null)
                return LoadStatus.Waiting;
            return ab.LoadStatus;
        }

        /// <summary> 
        /// 从缓存中移除路径对应的 AssetBundle 缓存对象
        /// </summary>
        public void RemoveAssetCache(string path)
        {
            if (!string.IsNullOrEmpty(path) && m_DicAssetCaches.ContainsKey(path))
                m_DicAssetCaches.Remove(path);
        }

        public void RemoveAllCache()
        {
            m_DicAssetCaches.Clear();
        }

        /// <summary> 
        /// 路径对应的AssetBundle缓存是否存在
        /// </summary>
        bool IsInAssetsCache(string path)
        {
            return !string.IsNullOrEmpty(path) && m_DicAssetCaches.ContainsKey(path);
        }
        public void SaveAssetCache(string path, object data, LoadStatus status)
        {
            if (string.IsNullOrEmpty(path))
            {
                MyDebug.Log("加载的AB包文件为空", LogType.ERROR);
                return;
            }

            LoadObject ab = null;

            if (m_DicAssetCaches.ContainsKey(path))
            {
                ab = m_DicAssetCaches[path];
            }

            if (ab == null)
                ab = new LoadObject();

            // Once an entry is Finished its status no longer changes, but later saves still
            // replace the stored object; for example, saving with another status after Finished
            // keeps Finished and swaps LoadObj.
            if (ab.LoadStatus != LoadStatus.Finished)
            {
                ab.LoadStatus = status;
            }

            ab.LoadObj = data;
            // Indexer assignment adds or replaces, so it covers both new and existing entries.
            m_DicAssetCaches[path] = ab;
        }

    }

    internal class LoadObject
    {
        public object LoadObj = null;
        public LoadStatus LoadStatus;
        public LoadObject()
        {
            LoadObj = null;
            LoadStatus = LoadStatus.Waiting;

        }
    }
}
