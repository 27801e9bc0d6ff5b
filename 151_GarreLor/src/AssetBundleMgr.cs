/*
 * Keeps one shared table of Unity asset bundles keyed by path, and counts references so that a
 * bundle is unloaded only when its last user releases it. A load normally starts with
 * AddAssetBundleCreateRequest, which records the pending request with a count of zero.
 * AddAssetBundle then stores the finished bundle, marks it Loaded and adds one reference.
 * GetAbCreateRequest and GetAssetbundle each add a reference, and UnLoadAssetBundle and
 * RemoveAssetBundle each take one away. A lookup that finds an entry lacking the part it asked for
 * drops that entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace GarreLor
{
    class AssetBundleMgr
    {
        /// <summary>
        /// Created on the first GetInstance call, after which every caller shares the same
        /// m_AbCaches table.
        /// </summary>
        private static AssetBundleMgr s_AbMgr;

        public static AssetBundleMgr GetInstance()
        {
            if (s_AbMgr == null)
            {
                s_AbMgr = new AssetBundleMgr();
            }
            return s_AbMgr;
        }

        private Dictionary<string, AssetBundleCach> m_AbCaches = new Dictionary<string, AssetBundleCach>();

        /// <summary>
        /// Returns null for an unknown path. An entry that is null or has no create request is
        /// removed, so later lookups also find nothing. Each successful call is one more reference,
        /// which a later UnLoadAssetBundle must release.
        /// </summary>
        public AssetBundleCach GetAbCreateRequest(string path)
        {
            if (!m_AbCaches.ContainsKey(path))
            {
                return null;
            }
            AssetBundleCach data = m_AbCaches[path];
            if (data == null || data.abcr == null)
            {
                m_AbCaches.Remove(path);
                return null;
            }
            data.m_RefCount++;
            return data;
        }

        public AssetBundle GetAssetbundle(string path)
        {
            if (!m_AbCaches.ContainsKey(path))
            {
                return null;
            }
            AssetBundleCach data = m_AbCaches[path];
            if (data == null || data.ab == null)
            {
                m_AbCaches.Remove(path);
                return null;
            }
            data.m_RefCount++;
            return data.ab;
        }

        /// <summary>
        /// Example: after AddAssetBundle and one GetAssetbundle the count is 2. The first call here
        /// leaves 1 and keeps the bundle; the second reaches 0 and unloads it. Passing unload as
        /// true unloads the bundle at once, whatever the count.
        /// </summary>
        public void UnLoadAssetBundle(string path, bool unload = false)
        {
            if (!m_AbCaches.ContainsKey(path))
            {
                return;
            }
            AssetBundleCach data = m_AbCaches[path];
            if (data == null || data.ab == null)
            {
                m_AbCaches.Remove(path);
                return;
            }
            data.m_RefCount--;
            if (data.m_RefCount <= 0 || unload)
            {
                // Unload(false) frees the bundle itself but leaves assets already loaded from it
                // in memory.
                data.ab.Unload(false);
                m_AbCaches.Remove(path);
            }

        }

        /// <summary>
        /// Releases a single reference; the bundle goes only when the count reaches zero.
        /// </summary>
        public void RemoveAssetBundle(string path)
        {
            UnLoadAssetBundle(path);
        }

        /// <summary>
        /// When the path already holds a bundle, that bundle is unloaded first. The count then
        /// starts over at 0 for the new request.
        /// </summary>
        public void AddAssetBundleCreateRequest(string path, AssetBundleCreateRequest abcr)
        {
            if (abcr == null) return;
            AssetBundleCach data = null;

            if (!m_AbCaches.ContainsKey(path))
            {
                data = new AssetBundleCach();
                data.path = path;
                m_AbCaches.Add(path, data);
            }
            else
            {
                data = m_AbCaches[path];
                if (m_AbCaches[path].ab != null)
                {
                    m_AbCaches[path].ab.Unload(false);
                }
            }
            if (data == null)
            {
                return;
            }
            data.abcr = abcr;
            data.m_RefCount = 0;
        }

        public void AddAssetBundle(string path, AssetBundle ab)
        {
            // A null bundle is logged, and the path's entry is unloaded and removed at once, so
            // later lookups see nothing.
            if (ab == null)
            {
                Debug.LogError(path + "  create ab is null");
                UnLoadAssetBundle(path, true);
                return;
            }

            AssetBundleCach data = null;

            if (!m_AbCaches.ContainsKey(path))
            {
                data = new AssetBundleCach();
                data.path = path;
                m_AbCaches.Add(path, data);
            }
            else
            {
                data = m_AbCaches[path];
            }
            if (data == null)
            {
                UnLoadAssetBundle(path, true);
                return;
            }
            data.ab = ab;
            data.loadingState = AssetBundleCach.LoadingState.Loaded;
            // This reference belongs to the caller that finished the load, and a matching
            // UnLoadAssetBundle releases it.
            data.m_RefCount++;
        }

        public class AssetBundleCach
        {
            public enum LoadingState
            {
                Loading,
                Loaded
            }
            public AssetBundle ab = null;
            public string path = string.Empty;
            public int m_RefCount = 0;
            public AssetBundleCach.LoadingState loadingState = AssetBundleCach.LoadingState.Loading;
            public AssetBundleCreateRequest abcr;

        }
        /// <summary>
        /// Keeps a coroutine waiting while the request is still loading.
        /// Current is always null.
        /// </summary>
        public class ABIEnumerator:IEnumerator
        {
            private AssetBundleCreateRequest m_ab;
            public ABIEnumerator(AssetBundleCreateRequest ab)
            {
                this.m_ab = ab;
            }
            public bool MoveNext()
            {
                if (m_ab.isDone)
                    return false;
                return true;
            }

            public void Reset()
            {
            }

            public object Current
            {
                get; private set;
            }
        }


    }
}
