/*
 * Holds one cache entry per asset path and decides when a stored asset may be handed out. A caller
 * first marks a path as loading, with StartLoadAsset or one of the bundle request methods, and
 * then completes it with AddAsset; only after that does GetAsset return the asset. Registering a
 * path again replaces an entry of the wrong type. The next GetAsset removes an entry that finished
 * with no asset. AssetIEnumerator and ABAssetIEnumerator poll this table to wait for loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarreLor
{
    public class AssetsCachMgr
    {
        static AssetsCachMgr s_assetCacheMgr = null;
        Dictionary<string, IAssetCach> m_DicAssetCaches = new Dictionary<string, IAssetCach>();
        public static AssetsCachMgr GetInstance()
        {
            if (s_assetCacheMgr == null)
            {
                s_assetCacheMgr = new AssetsCachMgr();
            }

            return s_assetCacheMgr;
        }
        public IAssetCach GetAssetCach(string path)
        {
            IAssetCach acGet = null;
            if (m_DicAssetCaches.ContainsKey(path))
            {
                acGet = m_DicAssetCaches[path];
            }

            return acGet;
        }

        public void RemoveAssetCach(string path)
        {
            if (m_DicAssetCaches.ContainsKey(path))
            {
                m_DicAssetCaches.Remove(path);
            }
        }

        /// <summary>
        /// Three outcomes. No entry, or one still loading, gives null. A finished entry with a null
        /// asset gives null and is dropped, so a new load can start. A finished entry with an asset
        /// gives that asset cast to T, which is null if the stored type differs.
        /// </summary>
        public T GetAsset<T>(string path) where T : class
        {
            IAssetCach aCach = GetAssetCach(path);
            if (aCach == null)
            {
                return null;
            }
            else if (aCach.GetAsset() == null && aCach.isLoadFinish) // remove
            {
                RemoveAssetCach(path);
                return null;
            }
            else if (aCach.GetAsset() != null && aCach.isLoadFinish) // can accept
            {
                return aCach.GetAsset() as T;
            }
            return null;
        }

        /// <summary>
        /// Stores a placeholder with a null asset and isLoadFinish false, so GetAsset returns null
        /// until AddAsset supplies the result.
        /// </summary>
        public void StartLoadAsset<T>(string path) where T : class
        {
            AddAsset<T>(null, path, true);
        }
        public IAssetCach GetIAsset<T>(string path) where T : class
        {
            IAssetCach aCach = GetAssetCach(path);
            if (aCach == null)
            {
                return null;
            }

            return aCach;
        }

        /// <summary>
        /// True for any finished entry, including one whose asset is null.
        /// </summary>
        public bool IsInAssetsCach(string path)
        {
            if (m_DicAssetCaches.ContainsKey(path) && m_DicAssetCaches[path].isLoadFinish)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An existing entry that is not an AbAssetCach&lt;T&gt; is discarded and replaced. In both
        /// cases the asset is cleared and the entry marked unfinished, so GetAsset returns null
        /// until AddAsset completes it.
        /// </summary>
        public void AddAssetBundleCreateRequestCach<T>(string path, AssetBundleCreateRequest abcr) where T : class
        {
            AbAssetCach<T> acCach = null;
            if (m_DicAssetCaches.ContainsKey(path))
            {
                acCach = m_DicAssetCaches[path] as AbAssetCach<T>;
                if (acCach == null)
                {
                    m_DicAssetCaches.Remove(path);
                    acCach = new AbAssetCach<T>();
                    m_DicAssetCaches.Add(path, acCach);
                }
            }
            else
            {
                acCach = new AbAssetCach<T>();
                m_DicAssetCaches.Add(path, acCach);
            }

            acCach.isAb = true;
            acCach.asset = null;
            acCach.isLoadFinish = false;
            acCach.path = path;
            acCach.timeTick = Time.time;
            acCach.abcr = abcr;
        }

        public void AddAssetBundleRequest<T>(string path, AssetBundleRequest abr) where T : class
        {
            AbAssetCach<T> acCach = null;
            if (m_DicAssetCaches.ContainsKey(path))
            {
                acCach = m_DicAssetCaches[path] as AbAssetCach<T>;
                if (acCach == null)
                {
                    Debug.LogError("m_DicAssetCaches exist null reference : " + path);
                    m_DicAssetCaches.Remove(path);
                    acCach = new AbAssetCach<T>();
                    m_DicAssetCaches.Add(path, acCach);
                }
            }
            else
            {
                acCach = new AbAssetCach<T>();
                m_DicAssetCaches.Add(path, acCach);
            }

            acCach.isAb = true;
            acCach.asset = null;
            acCach.isLoadFinish = false;
            acCach.path = path;
            acCach.timeTick = Time.time;
            acCach.abAssetR = abr;
        }

        /// <summary>
        /// AbAssetCach&lt;T&gt; derives from AssetCach&lt;T&gt;, so completing a path registered by
        /// the bundle request methods keeps that entry and its requests and only sets the asset and
        /// the flag. A null t with loading false is logged but still stored as finished, so the
        /// next GetAsset removes it.
        /// </summary>
        public void AddAsset<T>(T t, string path, bool loading = false) where T : class
        {
            if (!loading && t==null)
            {
                Debug.LogError(path + "   load error");
            }

            if (m_DicAssetCaches.ContainsKey(path))
            {
                AssetCach<T> acCach = m_DicAssetCaches[path] as AssetCach<T>;
                if (acCach == null)
                {
                    m_DicAssetCaches.Remove(path);
                    AssetCach<T> acNewCach = new AssetCach<T>();
                    acNewCach.asset = t;
                    acNewCach.path = path;
                    acNewCach.timeTick = Time.time;
                    if (!loading)
                    {
                        acNewCach.isLoadFinish = true;
                    }
                    m_DicAssetCaches.Add(path, acNewCach);
                }
                else
                {
                    // Reusing the entry keeps its original path and timeTick.
                    acCach.isLoadFinish = !loading;
                    acCach.asset = t;
                }
            }
            else
            {
                AssetCach<T> acCach = new AssetCach<T>();
                acCach.asset = t;
                acCach.path = path;
                acCach.timeTick = Time.time;
                if (!loading)
                {
                    acCach.isLoadFinish = true;
                }
                m_DicAssetCaches.Add(path,acCach);
            }
        }
    }
}
