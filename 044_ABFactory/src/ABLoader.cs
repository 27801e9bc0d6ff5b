/*
 * Loads an AssetBundle from a file path asynchronously and passes the result to a caller's
 * DelegateLoadFinished callback through an ABLoaderData object. LoadResource stores the callback
 * and the file path, then starts AsycLoadAB on the shared CoroutineMgr. That coroutine reuses a
 * create request already registered in AssetBundleMgr for the same path, or it starts a new
 * LoadFromFileAsync and registers it. On success GetLoaderData copies the bundle into the result
 * and AbLoaderFinish runs; subclasses override AbLoaderFinish to go on loading assets. On failure
 * errorMsg is set and the callback is invoked directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ABFactory
{
    /// <summary>
    /// 加载工厂所需要的返回数据
    /// </summary>
    class CacheResLoaderData : ABLoaderData
    {
        /// <summary>
        /// Holds whatever object this result wraps; Get returns it instead of the bundle.
        /// </summary>
        public object data;

        public override object Get()
        {
            return data;
        }
    }

    public class LoadData
    {
        public Action<float> ProgressAction;

        /// <summary>
        /// The constructor is internal, so requests are built inside this assembly; LoaderType
        /// starts as None and later code sets it.
        /// </summary>
        internal LoadData(string path, DelegateLoadFinished dgLoadFinished = null, Action<float> progressAction = null, bool important = false, bool isLocal = false)
        {
            Path = path;
            DgLoadFinished = dgLoadFinished;
            ProgressAction = progressAction;
            Important = important;
            LoaderType = AssetBundleType.None;
            this.isLocal = isLocal;
        }
        public string Path { get; set; }
        public DelegateLoadFinished DgLoadFinished { get; set; }
        public bool Important { get; set; }
        public bool isLocal { get; set; }
        public AssetBundleType LoaderType { get; set; }
    }

    /// <summary>
    /// Pairs a request's parameters with the loader handling it.
    /// </summary>
    class LoadProgressMgr
    {
        public LoadData ABDatas { get; set; }
        public ABLoader ABProgress { get; set; }
        public LoadProgressMgr(LoadData ABDatas, ABLoader ABloadprogress)
        {
            this.ABDatas = ABDatas;
            this.ABProgress = ABloadprogress;
        }

    }

    public class ABLoaderData
    {
        /// <summary>
        /// Filled by GetLoaderData only when the load produced a bundle; it stays null on failure.
        /// </summary>
        internal AssetBundle ab = null;
        public UnityEngine.GameObject objModel = null;

        public virtual object Get()
        {
            return ab;
        }
        /// <summary>
        /// Returns a default Scene struct; only scene results override this with a loaded scene.
        /// </summary>
        public virtual UnityEngine.SceneManagement.Scene GetScene()
        {
            return new UnityEngine.SceneManagement.Scene();
        }
        /// <summary>
        /// Empty means success; loaders set a message here before calling back on failure.
        /// </summary>
        public string errorMsg = "";
        public string filePath = string.Empty;
    }

    class ABLoader : IResLoader
    {
        protected ABLoaderData resLoaderData = null;
        protected UnityEngine.AssetBundle m_Ab = null;
        protected DelegateLoadFinished delegateLoadFinished = null; //外部加载委托
        public ABLoader()
        {
            resLoaderData = new ABLoaderData();
        }

        public virtual AssetBundleType GetResType() { return AssetBundleType.None; }

        /// <summary>
        /// Copies m_Ab into the shared result and clears errorMsg; when no bundle was loaded, any
        /// earlier error message is left in place.
        /// </summary>
        protected virtual void GetLoaderData()
        {
            var _loaderData = resLoaderData;
            if (_loaderData != null)
            {
                if (m_Ab != null)
                {
                    _loaderData.ab = m_Ab;
                    _loaderData.errorMsg = "";
                }
            }
            return;
        }
        /// <summary>
        /// Gets the loader progress.
        /// </summary>
        /// <returns>The loader progress.</returns>
        public virtual float GetLoaderProgress()
        {
            return 0;
        }
        /// <summary>
        /// SetDelegate must run before the coroutine starts, because failure paths inside
        /// AsycLoadAB call ExecuteDelegate and need the callback and path already stored.
        /// </summary>
        public virtual void LoadResource(string path, DelegateLoadFinished dgLoadFinished)
        {
            SetDelegate(path, dgLoadFinished);
            CoroutineMgr.StartCoroutine(AsycLoadAB(path, AbLoaderFinish));
        }
        /// <summary>
        /// 设置外部加载委托
        /// </summary>
        /// <param name="filePath">加载资源的路径</param>
        /// <param name="dgLoadFinished"></param>
        protected void SetDelegate(string filePath, DelegateLoadFinished dgLoadFinished)
        {
            delegateLoadFinished = dgLoadFinished;
            if (resLoaderData != null)
            {
                resLoaderData.filePath = filePath;
            }
        }
        /// <summary>
        /// 资源加载完成后,加载器做的事件
        /// </summary>
        protected virtual void ResLoaderFinish()
        {
            ExecuteDelegate();
        }
        /// <summary>
        /// 执行 TLoader 的委托事件
        /// </summary>
        protected virtual void ExecuteDelegate()
        {
            // Refreshes the result from the loader's state before invoking the callback, so the
            // callback sees the latest bundle or asset.
            GetLoaderData();
            if (delegateLoadFinished != null)
            {
                delegateLoadFinished(resLoaderData);
            }

        }
        /// <summary>
        /// The base behaviour reports the bundle right away; TABLoader overrides it to load assets
        /// from the bundle first.
        /// </summary>
        protected virtual void AbLoaderFinish()
        {
            ResLoaderFinish();
        }
        /// <summary> 
        ///     异步加载 AssetBundle
        ///     取出其中的资源.
        /// </summary>
        private IEnumerator AsycLoadAB(string path, Action abLoaderFinish)
        {
            // A cache entry with a request means another loader already started this path;
            // GetAbCreateRequest also raises that entry's reference count.
            AssetBundleMgr.AssetBundleCache abGet = AssetBundleMgr.GetInstance().GetAbCreateRequest(path);
            if (abGet == null || abGet.abcr == null)
            {
                // Forces out any leftover entry for the path, so AddAssetBundleCreateRequest below
                // creates a new one.
                AssetBundleMgr.GetInstance().UnLoadAssetBundle(path, true);
                AssetBundleCreateRequest abCreateRequest = AssetBundle.LoadFromFileAsync(path);

                if (abCreateRequest == null)
                {
                    MyDebug.Log(string.Format("[{0}] 无法加载出 AssetBundleCreateRequest 对象", path), LogType.ERROR);
                    yield break;
                }

                // Registered before yielding, so a loader for the same path that starts during the
                // wait finds this request and waits on it instead of opening the file a second
                // time.
                AssetBundleMgr.GetInstance().AddAssetBundleCreateRequest(path, abCreateRequest);

                yield return abCreateRequest;
                m_Ab = abCreateRequest.assetBundle;

                if (m_Ab == null)
                {
                    string msg = string.Format("[{0}] 无法加载出 AssetBundle 对象", path);
                    MyDebug.Log(msg, LogType.ERROR);
                    resLoaderData.errorMsg = msg;
                    ExecuteDelegate();
                    yield break;
                }
                // Stores the bundle in the shared entry, marks it Loaded and adds one reference.
                AssetBundleMgr.GetInstance().AddAssetBundle(path, m_Ab);
            }
            else
            {
                // Waits frame by frame until the other loader's request reports isDone, then reads
                // the bundle from the shared entry; if that entry holds no bundle yet, the load is
                // reported as failed.
                yield return CoroutineMgr.StartCoroutine(new AssetBundleMgr.ABIEnumerator(abGet.abcr));
                m_Ab = abGet.ab;
                if (m_Ab == null)
                {
                    resLoaderData.errorMsg = string.Format("[{0}] 无法加载出 AssetBundle 对象", path);
                    ExecuteDelegate();
                    yield break;
                }
            }

            // If no finish action was given, the coroutine ends without any callback.
            if (abLoaderFinish != null)
            {
                GetLoaderData();
                abLoaderFinish();
            }
        }
    }
}
