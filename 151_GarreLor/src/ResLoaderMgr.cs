/*
 * Loads resources through ResLoaderFactory. It first asks AssetsCacheMgr.Instance for a cached
 * copy and stores successful results back there. Concurrent requests for the same path share one
 * load: later callers' finish and progress delegates are attached to the request already in
 * loadingDataList. Scenes go straight to the factory, with no caching or sharing.
 */
using System;
using System.Collections.Generic;

namespace GarreLor
{
    class ResloaderMgr
    {
        public static ResloaderMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResloaderMgr();
                }
                return instance;
            }
        }
        private static ResloaderMgr instance;

        List<LoadData> loadingDataList;

        public ResloaderMgr() {
            loadingDataList = new List<LoadData>();
        }

        public void LoadResource(LoaderResType loaderType, string path, DelegateLoadFinished dgLoadFinished, System.Action<LoadProgress> progressAction, bool isAlwaysNew,bool important = true)
        {
            // A request without a finish callback is dropped, so nothing is loaded or cached.
            if (dgLoadFinished == null) {
                return;
            }
            LoadData loadData = new LoadData(loaderType, path, dgLoadFinished, progressAction,important );
            LoadResource(loadData, isAlwaysNew, important);
        }

        public void LoadResource(LoadData loadData, bool isAlwaysNew, bool important)
        {
            // isAlwaysNew skips only the cache; a load already running for the path is still
            // joined below.
            object cache =isAlwaysNew?null: AssetsCacheMgr.Instance.GetAssetCache(loadData.Path);
            if (cache == null)
            {
                foreach (LoadData data in loadingDataList) {
                    if (data.Path == loadData.Path) {
                        // The joining request's important flag and isAlwaysNew are not used; it
                        // receives whatever the running load produces.
                        data.DgLoadFinished += loadData.DgLoadFinished;
                        data.ProgressAction += loadData.ProgressAction;
                        return;
                    }
                }
                loadingDataList.Add(loadData);
                ResLoaderFactory.Instance.LoadResource(loadData.LoaderType, loadData.Path, (ResLoaderData resData) =>
                {
                    if (resData != null && resData.data != null && string.IsNullOrEmpty(resData.errorMsg)) {
                        // Only results with data and no error message are cached, so a failed load
                        // is tried again on the next request.
                        AssetsCacheMgr.Instance.AddAssetCache(loadData.Path, resData.Get());
                    }
                    // Removed before the callbacks run, so a callback that requests the same path
                    // again starts a new load instead of joining this finished one.
                    loadingDataList.Remove(loadData);
                    loadData.DgLoadFinished(resData);
                }, loadData.ProgressAction,important);
            }
            else
            {
                // A cache hit calls back synchronously, before LoadResource returns, with a
                // CacheResLoaderData and a progress fixed at 1.
                CacheResLoaderData res = new CacheResLoaderData();
                res.data = cache;
                res.errorMsg = "";
                res.filePath = loadData.Path;
                loadData.DgLoadFinished(res);
                if (loadData.ProgressAction != null) {
                    loadData.ProgressAction(new LoadProgress(() => { return 1; }));
                }
            }
        }
        
        public void LoadScene(string path, DelegateLoadFinished dgLoadFinished, System.Action<LoadProgress> progressAction = null)
        {
            LoadData loadData = new LoadData(LoaderResType.UnityScene, path, dgLoadFinished, progressAction, true);
            ResLoaderFactory.Instance.LoadScene(loadData.LoaderType, loadData.Path, loadData.DgLoadFinished, loadData.ProgressAction);
        }
    }
}
