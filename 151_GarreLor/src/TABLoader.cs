/*
 * Extracts a typed asset from an asset bundle in two coroutine stages. ABLoader reads the bundle,
 * then the AbLoaderFinish override starts AsycLoadeAsset, which loads every asset of type T, keeps
 * the first, unloads the bundle and removes it from AssetBundleMgr. TABArrayLoader keeps the whole
 * array instead. Only then does ResLoaderFinish run ExecuteDelegate, which copies the asset into
 * TABLoaderData and calls back.
 */
using UnityEngine;
using System.Collections;

namespace GarreLor
{
    internal class TABLoaderData<T>: ABLoaderData   where T : class
    {
        /// <summary>
        /// Holds the asset as object so an array can share the field; Assset casts to T and gives
        /// null when the field holds anything else.
        /// </summary>
        public object t;
        public T Assset
        {
            get
            {
                return t as T;
            }
        }
        public override object Get()
        {
            return t;
        }
    }
    internal class TABLoader<T> : ABLoader where T:class
    {
        protected object m_t;
        protected AssetBundleRequest m_abr;
        protected TABLoader()
        {
            // Runs after the ResLoader and ABLoader constructors, so this TABLoaderData instance
            // is the one both stages fill.
            resLoaderData = new TABLoaderData<T>();
        }
        public override LoaderResType GetResType()
        {
            return LoaderResType.None;
        }

        /// <summary>
        /// The base sets ab and possibly "m_Ab is null"; a missing asset only logs a warning, so
        /// callers see a null Get() while errorMsg may still be empty.
        /// </summary>
        protected override void GetLoaderData()
        {
            
            base.GetLoaderData();
            TABLoaderData<T> tABLoaderData = resLoaderData as TABLoaderData<T>;
            if (tABLoaderData != null)
            {
                tABLoaderData.t = m_t as T;
                if (m_t == null)
                {
                    Debug.LogWarning("m_t is null");
                }
            }
        }
        
        public override void LoadResource(string path, DelegateLoadFinished dgLoadFinished)
        {
            SetDelegate(path, dgLoadFinished);
            base.LoadResource(path, dgLoadFinished);
        }
        protected override void AbLoaderFinish()
        {
            // Instead of calling back at once, the bundle result goes on to asset loading, and
            // ResLoaderFinish runs when that ends.
            CoroutineMgr.StartCoroutine(AsycLoadeAsset(ResLoaderFinish));
        }

        protected IEnumerator AsycLoadeAsset(System.Action TLoaderFinished)
        {
            TABLoaderData<T> goLoaderData = resLoaderData as TABLoaderData<T>;
            // ab is null when the bundle read failed or the file was rejected, because ABLoader
            // then finished without GetLoaderData filling it.
            if (goLoaderData == null || goLoaderData.ab == null)
            {
                Debug.LogError("asset plateform format error："+resLoaderData.filePath);
                if (TLoaderFinished != null)
                {
                    TLoaderFinished();
                }
                yield break;
            }
            // Scene bundles are rejected: the bundle is released and dropped from the manager
            // before finishing.
            if (goLoaderData.ab.isStreamedSceneAssetBundle)
            {
                Debug.LogError("asset format error："+resLoaderData.filePath);
                goLoaderData.ab.Unload(false);
                AssetBundleMgr.GetInstance().UnLoadAssetBundle(resLoaderData.filePath, true);
                if (TLoaderFinished != null)
                {
                    TLoaderFinished();
                }
                yield break;
            }  
            m_abr = goLoaderData.ab.LoadAllAssetsAsync<T>();
            yield return m_abr;

            // If a bundle holds several T assets, only index 0 is kept; no match leaves m_t null.
            if (m_abr.allAssets.Length > 0)
            {

                m_t = m_abr.allAssets[0] as T;
            }
            else
            {
                Debug.LogError("load res T type error: " + resLoaderData.filePath + "   is not type :" + typeof(T).ToString());
            }

            // Unload(false) frees the bundle but keeps the asset just loaded, so m_t stays usable
            // after the bundle is gone.
            goLoaderData.ab.Unload(false);
            AssetBundleMgr.GetInstance().UnLoadAssetBundle(resLoaderData.filePath, true);
            if (TLoaderFinished != null)
            {
                TLoaderFinished();
            }
        }

        protected override void ResLoaderFinish()
        {
            ExecuteDelegate();
        }

        /// <summary>
        /// Reports only the asset-load stage; while the bundle itself is being read, m_abr is null
        /// and this returns 0.
        /// </summary>
        public override float GetLoaderProgress()
        {
            if (m_abr != null)
            {
                return m_abr.progress;
            }
            return 0;
        }

        
        
    }

    internal class TABArrayLoader<T> : TABLoader<T> where T : class
    {

        /// <summary>
        /// Does not call the base chain, so ab is copied here, while data and the "m_Ab is null"
        /// message are left as they were.
        /// </summary>
        protected override void GetLoaderData()
        {
            TABLoaderData<T> tABLoaderData = resLoaderData as TABLoaderData<T>;
            if (tABLoaderData != null)
            {
                tABLoaderData.t = m_t;
                tABLoaderData.ab = m_Ab;
                if (m_t == null)
                {
                    Debug.LogWarning("m_t is null");
                }
            }
        }
        /// <summary>
        /// Needed so the call binds to this class's AsycLoadeAsset, which hides the base one with
        /// new rather than overriding it.
        /// </summary>
        protected override void AbLoaderFinish()
        {
            CoroutineMgr.StartCoroutine(AsycLoadeAsset(ResLoaderFinish));
        }

        protected new IEnumerator AsycLoadeAsset(System.Action TLoaderFinished)
        {
            TABLoaderData<T> goLoaderData = resLoaderData as TABLoaderData<T>;
            if (goLoaderData == null || goLoaderData.ab == null)
            {
                if (TLoaderFinished != null)
                {
                    TLoaderFinished();
                }
                yield break;
            }
            if (goLoaderData.ab.isStreamedSceneAssetBundle)
            {
                Debug.LogError("asset format error");
                goLoaderData.ab.Unload(false);
                AssetBundleMgr.GetInstance().UnLoadAssetBundle(resLoaderData.filePath, true);
                if (TLoaderFinished != null)
                {
                    TLoaderFinished();
                }
                yield break;
            }            
            m_abr = goLoaderData.ab.LoadAllAssetsAsync<T>();
            yield return m_abr;

            if (m_abr.allAssets.Length > 0)
            {
                // Stores the UnityEngine.Object array itself, so consumers cast Get() to an array;
                // Assset gives null for it.
                m_t = m_abr.allAssets;
            }
            else
            {
                Debug.LogError("load res T type error: " + resLoaderData.filePath + "   is not type :" + typeof(T).ToString());
            }
            goLoaderData.ab.Unload(false);
            AssetBundleMgr.GetInstance().UnLoadAssetBundle(resLoaderData.filePath, true);
            if (TLoaderFinished != null)
            {
                TLoaderFinished();
            }
        }
    }
    
}
