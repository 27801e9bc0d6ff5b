/*
 * Keeps one cache entry per bundle path, holding the pending AssetBundleCreateRequest, the loaded
 * AssetBundle and a reference count, so loaders for the same path share a single file read. A
 * loader registers its request with AddAssetBundleCreateRequest and then stores the result with
 * AddAssetBundle. Later loaders find the request through GetAbCreateRequest and wait on it with
 * ABIEnumerator. GetAssetbundle and GetAbCreateRequest each add a reference. UnLoadAssetBundle
 * removes one and unloads the bundle with Unload(false) when the count reaches zero or an unload
 * is forced. An entry holding neither a bundle nor a request is dropped when it is looked up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ABFactory
{
    /// <summary> 
    /// AssetBundle管理类，维护了AssetBundle创建请求的缓存和AssetBundle对象缓存。同一个AssetBundle对象只会被请求一次，该类根据引用计数管理着AssetBundle对象的加载和释放。
    /// </summary>
    class AssetBundleMgr
    {
        private static AssetBundleMgr s_AbMgr = null;
        /// <summary>
        /// Keyed by file path; add, get and unload calls must use the same string.
        /// </summary>
        private Dictionary<string, AssetBundleCache> m_AbCaches = new Dictionary<string, AssetBundleCache>();

        /// <summary>
        /// Lets a second coroutine wait on a request that another loader started. MoveNext keeps
        /// returning true until the request is done. Current is null, so each step
        /// waits one frame.
        /// </summary>
        public class ABIEnumerator : IEnumerator
        {
            AssetBundleCreateRequest m_ab = null;
            public ABIEnumerator(AssetBundleCreateRequest ab)
            {
                m_ab = ab;
            }

            #region IEnumerator implementation
            /// <summary>
            /// Reads isDone on every step, so the request passed in must not be null.
            /// </summary>
            public bool MoveNext()
            {
                if (m_ab.isDone)
                    return false;
                else
                    return true;
            }
            public void Reset()
            {
            }
            public object Current
            {
                get
                {
                    return null;
                }
            }
            #endregion
        }

        public class AssetBundleCache
        {
            /// <summary>
            /// Stays Loading until AddAssetBundle stores a bundle.
            /// </summary>
            public enum LoadingState { Loading, Loaded }
            public string path = System.String.Empty;
            public AssetBundle ab = null;
            /// <summary>
            /// Reset to zero by AddAssetBundleCreateRequest; raised by one in AddAssetBundle,
            /// GetAbCreateRequest and GetAssetbundle.
            /// </summary>
            public int m_RefCount = 0;     // 引用计数
            public LoadingState loadingState = LoadingState.Loading;
            public AssetBundleCreateRequest abcr = null;
        }


        /// <summary>
        /// A lazily created singleton with no locking; the public constructor also allows separate
        /// instances, each with its own cache.
        /// </summary>
        public static AssetBundleMgr GetInstance()
        {
            if (s_AbMgr == null)
            {
                s_AbMgr = new AssetBundleMgr();
            }
            return s_AbMgr;
        }

        public AssetBundleMgr() { }

        /// <summary>
        /// Each hit increments the reference count and must be matched by an UnLoadAssetBundle
        /// call. An entry without a bundle or pending request is dropped; null is returned.
        /// </summary>
        public AssetBundle GetAssetbundle(string path)
        {
            // 如果列表中不存在该资源 直接返回null
            if (!m_AbCaches.ContainsKey(path))
            {
                return null;
            }
            // 否则取出 AssetBundle
            AssetBundleMgr.AssetBundleCache ab = m_AbCaches[path];
            // An entry that still has a pending request is kept, but null is returned just as for
            // a miss.
            if (ab == null || ab.ab == null)
            {
                // 此时列表中的 ab byte不存在  把当前 path从列表中删除
                if (ab == null || ab.abcr == null)
                    m_AbCaches.Remove(path);
                return null;
            }
            ab.m_RefCount++;
            return ab.ab;
        }

        /// <summary> 
        ///  卸载ab，如果意义计数小于等于0，执行该AssetBundle的Unload操作。
        /// </summary>
        /// <param name="path">IAssetBundle文件路径</param>
        /// <param name="unload">如果为true，则直接释放该AssetBundle</param>
        public void UnLoadAssetBundle(string path, bool unload = false)
        {
            if (!m_AbCaches.ContainsKey(path))
                return;
            AssetBundleMgr.AssetBundleCache ab = m_AbCaches[path];

            // With no bundle, the entry is removed when it has no request or the unload is forced;
            // otherwise only its count drops, which returns a reference taken through
            // GetAbCreateRequest.
            if (ab == null || ab.ab == null)
            {
                if (ab == null || ab.abcr == null || unload)
                    m_AbCaches.Remove(path);
                else
                    ab.m_RefCount--;
                return;
            }

            ab.m_RefCount--;
            // Both operands are evaluated. A count at or below zero, or a forced call, unloads
            // with false, so objects already taken from the bundle stay alive.
            if (ab.m_RefCount <= 0 | unload)
            {
                ab.ab.Unload(false);
                m_AbCaches.Remove(path);
            }
        }

        /// <summary> 
        /// 移出 AssetBundle。如果 AB 不存在，就不执行任何操作。
        /// </summary>
        /// <param name="path">AssetBundle 路径。</param>
        public void RemoveAssetBundle(string path)
        {
            //移除大于0的，等于0的是不是被引用大于0的引用
            UnLoadAssetBundle(path, false);
        }




        /// <summary>
        /// Null requests are ignored. An existing entry is reused with its count reset to zero, and
        /// any bundle it held is unloaded first because a new file load replaces it.
        /// </summary>
        public void AddAssetBundleCreateRequest(string path, AssetBundleCreateRequest abcr)
        {
            if (abcr == null)
            {
                return;
            }
            AssetBundleMgr.AssetBundleCache ab = null;
            if (!m_AbCaches.ContainsKey(path))
            {
                ab = new AssetBundleMgr.AssetBundleCache();
                ab.path = path;
                m_AbCaches.Add(path, ab);
            }
            else
            {
                ab = m_AbCaches[path];
                // 如果ab已经创建 但还没回掉 又请求了 应将已创建的ab卸载了
                if (m_AbCaches[path].ab != null)
                {
                    m_AbCaches[path].ab.Unload(false);
                }
            }
            ab.abcr = abcr;
            ab.m_RefCount = 0;
        }
        /// <summary> 
        /// 得到 AssetBundleCreateRequest 对象
        /// </summary> 
        public AssetBundleMgr.AssetBundleCache GetAbCreateRequest(string path)
        {
            // Drops entries that have no request. A hit adds one reference, which the caller gives
            // back through UnLoadAssetBundle.
            if (!m_AbCaches.ContainsKey(path))
                return null;
            AssetBundleMgr.AssetBundleCache ab = m_AbCaches[path];
            if (ab == null || ab.abcr == null)
            {
                m_AbCaches.Remove(path);
                return null;
            }
            ab.m_RefCount++;
            return ab;
        }

        /// <summary> 
        /// 添加 AssetBundle。如果 AB 已存在，则刷新 AB。
        /// </summary> 
        public void AddAssetBundle(string path, AssetBundle ab)
        {
            // A null bundle forces the entry for this path out of the cache.
            if (ab == null)
            {
                MyDebug.Log(path + "  create ab is null", LogType.ERROR);
                UnLoadAssetBundle(path, true); //发生错误直接释放
                return;
            }
            AssetBundleMgr.AssetBundleCache abc = null;
            if (!m_AbCaches.ContainsKey(path))
            {
                // 不存在则新建 AssetBundle 对象
                abc = new AssetBundleMgr.AssetBundleCache();
                abc.path = path;
                m_AbCaches.Add(path, abc);
            }
            else
                abc = m_AbCaches[path];

            // Only a null value stored under the key reaches this branch.
            if (abc == null)
            {
                UnLoadAssetBundle(path, true); //发生错误直接释放
            }
            else
            {
                // Overwrites any earlier bundle reference without unloading it, marks the entry
                // Loaded and adds one reference, so a new entry starts at one.
                abc.ab = ab;
                abc.loadingState = AssetBundleMgr.AssetBundleCache.LoadingState.Loaded;
                abc.m_RefCount++;
            }
        }
    }
}
