/*
 * Loads asset bundles asynchronously through a per-path cache and a throttled queue, and reports
 * progress and results through callbacks. A request enters at LoadABRes. Its coroutine either
 * answers at once with a fresh instance of a finished cached object, or waits out any load of the
 * same path already in flight and then has AnalyseAssetBundle open the bundle and classify it as a
 * scene or a model. Classified requests are marked Loading in the cache and queued. Update starts
 * at most one queued request per frame, preferring Important ones, and forwards loader progress
 * every frame. LoadRes picks the loader by type, and its callback frees the slot, updates the
 * cache and invokes DgLoadFinished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ABFactory
{
    internal class ResLoaderFactory : MonoBehaviour
    {
        /// <summary>
        /// Lazily created singleton; the first access builds a GameObject to host the component so
        /// that Update runs each frame.
        /// </summary>
        private static ResLoaderFactory s_LoaderFactory;
        public static ResLoaderFactory Instance
        {
            get
            {
                if (s_LoaderFactory == null)
                {
                    s_LoaderFactory = new GameObject("ABResLoaderFactory").AddComponent<ResLoaderFactory>();
                    // Keeps the host object, and with it the queue and cache, alive across scene
                    // loads.
                    GameObject.DontDestroyOnLoad(s_LoaderFactory.gameObject);
                }
                return s_LoaderFactory;
            }
        }


        /// <summary>
        /// 用来缓存加载的Load数据的
        /// </summary>
        List<LoadData> ListAbLoaderDatas = new List<LoadData>();

        /// <summary>
        /// 这个是API加载的进度
        /// </summary>
        List<LoadProgressMgr> GetAbProgress = new List<LoadProgressMgr>();

        /// <summary>
        /// Cap on loads running at once; Update starts no request once curAbloadCount reaches it.
        /// </summary>
        private int maxAbLoadCount = 2;
        /// <summary>
        /// Requests that are not Important start only while fewer than this many loads are running,
        /// so with 1 they wait until nothing else is loading.
        /// </summary>
        private int maxNotImportantAbLoadCount = 1;
        /// <summary>
        /// Incremented when LoadRes starts a loader and decremented in the loader's completion
        /// callback.
        /// </summary>
        private int curAbloadCount = 0;
        /// <summary>
        /// Per-path record of load status and the loaded object, consulted before any bundle is
        /// opened.
        /// </summary>
        AssetsCacheMgr m_AssetsCacheMgr = new AssetsCacheMgr();

        void Update()
        {
            // At most one request starts per frame. For example, with curAbloadCount 1 and only
            // non-important requests queued, nothing starts, because 1 is not below
            // maxNotImportantAbLoadCount.
            if (curAbloadCount < maxAbLoadCount)  //如果小于当前加载的次数
            {
                bool _hasImportant = false;
                if (ListAbLoaderDatas.Count > 0)
                {
                    for (int i = 0; i < ListAbLoaderDatas.Count; i++)
                    {
                        if (ListAbLoaderDatas[i].Important)       //优化级优先
                        {
                            _hasImportant = true;

                            LoadData data = ListAbLoaderDatas[i]; //取出当前的数据
                            ListAbLoaderDatas.RemoveAt(i);                //删除
                            LoadRes(data);                                //加载
                            break;
                        }
                    }

                    // Only reached when no Important request was found, so an Important request
                    // dequeued this frame blocks the queue head until the next frame.
                    if (!_hasImportant && curAbloadCount < maxNotImportantAbLoadCount)
                    {
                        LoadData data = ListAbLoaderDatas[0]; //取出当前的数据
                        ListAbLoaderDatas.RemoveAt(0);                //删除
                        LoadRes(data);                                //加载
                    }


                }
            }

            if (GetAbProgress.Count != 0)
            {
                for (int i = 0; i < GetAbProgress.Count; i++)
                {
                    // Local loads report raw progress; other loads map it into the last fifth, so
                    // a loader progress of 0.5 becomes 0.5 * 0.2 + 0.8 = 0.9.
                    if (GetAbProgress[i].ABDatas.isLocal)
                    {
                        GetAbProgress[i].ABDatas.ProgressAction(GetAbProgress[i].ABProgress.GetLoaderProgress());
                    }
                    else
                    {
                        GetAbProgress[i].ABDatas.ProgressAction(GetAbProgress[i].ABProgress.GetLoaderProgress() * 0.2f + 0.8f);
                    }

                    // Stops reporting once the loader says it is done; the completion callback in
                    // LoadRes sends the final 1 itself.
                    if (GetAbProgress[i].ABProgress.GetLoaderProgress() >= 1.0f)
                    {
                        GetAbProgress.Remove(GetAbProgress[i]);
                    }
                }

            }

        }

        //加载ab资源
        public void LoadABRes(LoadData loadData)
        {
            // Runs on CoroutineMgr rather than on this component, so the factory object does not
            // own the coroutine.
            CoroutineMgr.Instance.StartCoroutine(ILoadResource(loadData));
        }

        IEnumerator ILoadResource(LoadData loadData)
        {
            string path = loadData.Path;
            LoadObject loadObj = m_AssetsCacheMgr.GetAssetCache(path);
            if (loadObj == null)
            {
                loadObj = new LoadObject();
            }
            else
            {
                // A Finished entry without an object cannot be served from the cache, so it is set
                // back to Waiting to force a fresh load.
                if (loadObj.LoadStatus == LoadStatus.Finished)
                {
                    if (loadObj.LoadObj == null)
                    {
                        loadObj.LoadStatus = LoadStatus.Waiting;
                    }
                }
            }

            //加载的状态，如果路径存在，那么就会退出下面的循环，
            while (m_AssetsCacheMgr.GetLoadStatus(path) == LoadStatus.Loading)
            {
                yield return null;
            }
            if (loadObj.LoadStatus == LoadStatus.Finished)
            {
                if (loadObj.LoadObj != null)
                {
                    object obj = loadObj.LoadObj;
                    // Catches a destroyed Unity object, whose overridden Equals reports null even
                    // though the reference itself is not null.
                    if (!obj.Equals(null)) // object 是否存在
                    {
                        CacheResLoaderData objData = new CacheResLoaderData();
                        objData.data = loadObj.LoadObj;
                        objData.filePath = path;
                        // Each caller gets its own clone; the cached object stays untouched as the
                        // template.
                        objData.objModel = GameObject.Instantiate(loadObj.LoadObj as GameObject);

                        loadData.DgLoadFinished(objData);

                        if (loadData.ProgressAction != null)
                        {
                            loadData.ProgressAction(1);
                        }
                       

                        // A cache hit ends here without queueing, so it never counts against
                        // curAbloadCount.
                        yield break;
                    }
                    else
                    {
                        loadObj.LoadStatus = LoadStatus.Loading;

                        CoroutineMgr.StartCoroutine(AnalyseAssetBundle(loadData, AnalyseAssetBundleFinish));
                    }
                }
                else
                {
                    loadObj.LoadStatus = LoadStatus.Loading;
                    CoroutineMgr.StartCoroutine(AnalyseAssetBundle(loadData, AnalyseAssetBundleFinish));
                }
            }
            else
            {
                CoroutineMgr.StartCoroutine(AnalyseAssetBundle(loadData, AnalyseAssetBundleFinish));
            }
        }

        //需要加载的话
        private void DoLoadResource(LoadData loadData)
        {
            // Marking the path Loading before queueing makes later requests for the same path wait
            // in ILoadResource instead of opening the bundle again.
            m_AssetsCacheMgr.SaveAssetCache(loadData.Path, null, LoadStatus.Loading);

            ListAbLoaderDatas.Add(loadData);

        }
        private void LoadRes(LoadData loadData)
        {
            if (loadData == null) return;

            // LoaderType is None only when AnalyseAssetBundle failed to classify the bundle; no
            // slot is taken here, and the caller gets an ABLoaderData holding only errorMsg.
            if (loadData.LoaderType == AssetBundleType.None)
            {
                string _noABLoaderLog = "AB包加载类型不能为空";

                MyDebug.Log(_noABLoaderLog, LogType.ERROR);
                if (loadData.ProgressAction != null)
                {
                    loadData.ProgressAction(1);
                }
                loadData.DgLoadFinished?.Invoke(new ABLoaderData { errorMsg = _noABLoaderLog });
            }
            else
            {
                // Claims a load slot before starting; the completion callback releases it.
                curAbloadCount += 1;
                ABLoader resLoader = null;
                switch (loadData.LoaderType)
                {
                    case AssetBundleType.Modle:
                        resLoader = new ModelLoader();
                        break;
                    case AssetBundleType.UnityScene:
                        resLoader = new UnitySceneLoader();
                        break;
                    default:
                        resLoader = new ABLoader();
                        break;
                }

                if (loadData.ProgressAction != null)
                {
                    // Progress is only tracked when the caller supplied a ProgressAction, so
                    // Update never invokes a null action.
                    LoadProgressMgr loadProgressMgr = new LoadProgressMgr(loadData, resLoader);

                    GetAbProgress.Add(loadProgressMgr);
                }

                resLoader.LoadResource(loadData.Path, loadResult =>
                {
                   

                    // Decrements but clamps at zero, so an extra callback cannot drive the count
                    // negative.
                    curAbloadCount = curAbloadCount - 1 > 0 ? curAbloadCount - 1 : 0;
                    if (loadData.ProgressAction != null)
                    {
                        loadData.ProgressAction(1);
                    }
                    ABLoaderData _abDatas = loadResult as ABLoaderData;//获得解析成功的数据
                    // Failure is logged and the path's cache status reset to Waiting; the callback
                    // below still runs with the null or empty result, so callers must check it.
                    if (_abDatas == null || _abDatas.Get() == null)
                    {
                        MyDebug.Log("加载失败", LogType.NONE);
                        m_AssetsCacheMgr.SaveAssetCache(loadData.Path, null, LoadStatus.Waiting);
                    }
                    else
                    {
                        object loadedObj = _abDatas.Get();

                        // Starts as the loaded asset itself; for Modle loads it is replaced just
                        // below by a clone, while the cache keeps the asset.
                        loadResult.objModel = loadedObj as GameObject;
                        if (loadData.LoaderType == AssetBundleType.Modle)
                        {
                            GameObject goInstance = GameObject.Instantiate(loadedObj as GameObject);
                            _abDatas.objModel = goInstance;

                            m_AssetsCacheMgr.SaveAssetCache(loadData.Path, loadedObj, LoadStatus.Finished);
                        }
                        if (loadData.LoaderType == AssetBundleType.UnityScene)
                        {
                            m_AssetsCacheMgr.SaveAssetCache(loadData.Path, null, LoadStatus.Finished);
                        }
                    }
                    loadData.DgLoadFinished?.Invoke(_abDatas);
                }
                );
            }
        }

        IEnumerator AnalyseAssetBundle(LoadData loadData, Action<LoadData> abLoaderFinish)
        {
            // 先从 Manager 中获取 AssetBundleCreateRequest
            AssetBundleMgr.AssetBundleCache abCache = AssetBundleMgr.GetInstance().GetAbCreateRequest(loadData.Path);

            AssetBundleCreateRequest abCreateRequest = null;
            if (abCache != null)
            {
                abCreateRequest = abCache.abcr;
            }
            else
            {
                // The new request is registered with AssetBundleMgr before the wait so that later
                // requests for this path find and reuse it.
                abCreateRequest = AssetBundle.LoadFromFileAsync(loadData.Path);
                if (abCreateRequest == null)
                {
                    MyDebug.Log(string.Format("[{0}] 无法加载出 AssetBundleCreateRequest 对象", loadData.Path), LogType.ERROR);

                    yield break;
                }
                AssetBundleMgr.GetInstance().AddAssetBundleCreateRequest(loadData.Path, abCreateRequest);

                // 然后再异步等待结果
                yield return abCreateRequest;
            }

            AssetBundle ab = abCreateRequest.assetBundle;
            if (ab == null)
            {
                MyDebug.Log(string.Format("[{0}] 无法加载出 AssetBundle 对象", loadData.Path), LogType.ERROR);
                // None tells AnalyseAssetBundleFinish that the bundle could not be opened, so the
                // caller gets an error result instead of a queued load.
                loadData.LoaderType = AssetBundleType.None;
                abLoaderFinish(loadData);
                yield break;
            }
            AssetBundleMgr.GetInstance().AddAssetBundle(loadData.Path, ab);

            // The bundle's own content decides the loader type and overwrites whatever type the
            // caller asked for.
            if (abCreateRequest.assetBundle.isStreamedSceneAssetBundle)
            {
                loadData.LoaderType = AssetBundleType.UnityScene;
                abLoaderFinish(loadData);

            }
            else
            {
                loadData.LoaderType = AssetBundleType.Modle;
                abLoaderFinish(loadData);
            }
        }


        /// <summary>
        /// Does not start loading; a classified request only enters the queue, and Update later
        /// hands it to LoadRes.
        /// </summary>
        private void AnalyseAssetBundleFinish(LoadData loadData)
        {

            if (loadData.LoaderType == AssetBundleType.None)
            {
                string _noABLoaderLog = "此AB包无法解析到对应的类型";
                MyDebug.Log(_noABLoaderLog, LogType.ERROR);
                if (loadData.ProgressAction != null)
                {
                    loadData.ProgressAction(1);
                }
                loadData.DgLoadFinished?.Invoke(new ABLoaderData { errorMsg = _noABLoaderLog });
            }
            else DoLoadResource(loadData);
        }
    }
}
