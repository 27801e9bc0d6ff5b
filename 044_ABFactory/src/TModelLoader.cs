/*
 * Extends ABLoader so that, once the bundle is ready, all assets of type T are loaded from it
 * asynchronously and the first one is returned. AbLoaderFinish starts AsycLoadeAsset. When that
 * ends, ResLoaderFinish unloads the bundle with Unload(false), forces its cache entry out of
 * AssetBundleMgr and calls back. TABLoaderData holds the asset, and its Get returns the asset
 * instead of the bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ABFactory
{
    class TABLoaderData<T> : ABLoaderData where T : class
    {
        public T Assset
        {
            get
            {
                // Returns null when the stored object is not a T.
                return asssetDataObj as T;
            }
        }
        public object asssetDataObj;

        public override object Get()
        {
            return asssetDataObj;
        }
    }

    class TABLoader<T> : ABLoader where T : class
    {
        protected object m_Asset;
        protected AssetBundleRequest m_abr = null;

        /// <summary>
        /// Replaces the base result with a typed one; GetLoaderData casts resLoaderData back to
        /// TABLoaderData&lt;T&gt; and skips its own part when the cast fails.
        /// </summary>
        protected TABLoader()
        {
            resLoaderData = new TABLoaderData<T>();
        }
        public override AssetBundleType GetResType() { return AssetBundleType.None; }

        /// <summary>
        /// Copies the bundle through the base first, then sets the asset, so errorMsg ends up
        /// describing the asset only: a loaded bundle with no matching asset is still reported as
        /// an error.
        /// </summary>
        protected override void GetLoaderData()
        {
            base.GetLoaderData();
            var _loaderData = this.resLoaderData as TABLoaderData<T>;
            if (_loaderData != null)
            {
                _loaderData.asssetDataObj = m_Asset as T;
                if (m_Asset == null)
                {
                    _loaderData.errorMsg = "加载的 m_Asset is null";
                }
                else
                {
                    _loaderData.errorMsg = "";
                }
            }
            return;
        }
        public override float GetLoaderProgress()
        {
            if (m_abr != null)
            {
                return m_abr.progress;
            }
            return 0f;
        }
        /// <summary>
        /// Unload(false) frees the bundle's file data but keeps loaded assets alive; the forced
        /// UnLoadAssetBundle then removes the cache entry, so a later load of the path reads the
        /// file again.
        /// </summary>
        protected override void ResLoaderFinish()
        {
            if (this.resLoaderData.ab != null)
                this.resLoaderData.ab.Unload(false); //释放AB包，不释放资源
            AssetBundleMgr.GetInstance().UnLoadAssetBundle(this.resLoaderData.filePath, true);
            ExecuteDelegate();
        }
        protected override void AbLoaderFinish()
        {
            CoroutineMgr.StartCoroutine(AsycLoadeAsset(ResLoaderFinish));
        }
        /// <summary> 
        ///  异步加载m_Asset并实例化。 如果Asset不存在，返回null。
        /// </summary>
        /// <returns>加载完成后返回的资源对象</returns>
        protected virtual IEnumerator AsycLoadeAsset(Action TLoaderFinished)
        {
            // 取出 ABbundle
            TABLoaderData<T> goLoaderData = this.resLoaderData as TABLoaderData<T>;

            // Every early exit still calls the finish action, so the callback runs with the
            // missing asset reported by GetLoaderData.
            if (goLoaderData == null || goLoaderData.ab == null)
            {
                MyDebug.Log("asset plateform format error：" + this.resLoaderData.filePath, LogType.ERROR);
                if (TLoaderFinished != null)
                {
                    TLoaderFinished();
                }
                yield break;
            }

            // Streamed-scene bundles cannot give assets through LoadAllAssetsAsync, so loading
            // ends here.
            if (goLoaderData.ab.isStreamedSceneAssetBundle)
            {
                MyDebug.Log("asset format error：" + this.resLoaderData.filePath);
                if (TLoaderFinished != null)
                {
                    TLoaderFinished();
                }
                yield break;
            }
            // 异步去加载所有有用的 asset objs
            m_abr = goLoaderData.ab.LoadAllAssetsAsync<T>();
            yield return m_abr;
            // Only the first matching asset is kept; for example, a bundle with three GameObjects
            // returns the one Unity lists first. With no match, m_Asset stays null and
            // GetLoaderData reports the error.
            if (0 != m_abr.allAssets.Length)
            {
                m_Asset = m_abr.allAssets[0] as T;
            }
            else
            {
                Debug.LogError("load res T type error: " + this.resLoaderData.filePath + "   is not type :" + typeof(T).ToString());
            }

            if (TLoaderFinished != null)
            {
                TLoaderFinished();
            }
        }
    }
}
