/*
 * Acts as the single persistent Unity entry point that resolves resource ids to files in a local
 * cache. It downloads missing files through ResFileMgr, copies, imports and exports local files
 * through LocalFileCacheMgr, and passes the resolved paths to ResloaderMgr to load assets and
 * scenes. One of the Init overloads must run first: it fixes the cache root, sets up the HTTP
 * library, the file manager, the local cache manager and the SQL client, and installs a
 * certificate validation callback. Each request returns a GUID task id at once and reports back
 * through callbacks. Progress callbacks for each task sit in two dictionaries that Update polls
 * every frame and drops once the task reaches 1, while in offline mode the fetch calls skip the
 * network and answer synchronously from the local lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GarreLor.VLResManagement;
using BestHTTP;
using System.IO;
using GarreLor.VLResManagement.JsonFile;
using GarreLor;
using VLAuthorization;
using VLSqlClient;
using Newtonsoft.Json.Linq;

namespace GarreLor {
    /// <summary>
    /// A MonoBehaviour so that Update can pump the managers each frame and GetCsHost can start
    /// coroutines. Obtain it through Instance: only that getter sets the static field, and it also
    /// marks the object as kept across scene loads.
    /// </summary>
    public class ResFactory : MonoBehaviour
    {
        private const string ThirdPluginsPath = "ThirdPlugins";
        /// <summary>
        /// Suffix that GetABPathByMoudle appends to an asset path when the path does not already
        /// contain it.
        /// </summary>
        private const string ResourceABPackage = ".ab";
        private const string ResourcePrefabPackage = ".prefab";

        //下载
        private Dictionary<string, Action<DownloadProgress>> progressDic;
        /// <summary>
        /// Progress callbacks for copy, import and export tasks, keyed by task id and fed from
        /// LocalFileCacheMgr.GetCopyProgress in Update. progressDic does the same for download
        /// tasks, using _fileMgr.GetDownloadProgress.
        /// </summary>
        private Dictionary<string, Action<float>> copyProgressDic;
        /// <summary> Res管理器 </summary>
        private ResFileMgr _fileMgr;
        /// <summary>
        /// Guards both Init overloads: the cache-path overload warns and refuses a second call, and
        /// the host overload skips its whole body. SetCsHost and SetNDRHost do nothing while this
        /// is false.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Optional id-to-path overrides supplied by InitLocalRes. When an id is present with a
        /// non-null entry, its Path wins over any cached file, whatever LOD, category, platform or
        /// version is asked for.
        /// </summary>
        private Dictionary<string, LocalRes> LocalResDic;
        //是否离线模式
        private bool IsOffline;
        /// <summary>
        /// Cache root, which always ends with a separator once Init has stored it. AddSceneData
        /// cuts its length off full paths to get cache-relative paths, and GetCachePath builds
        /// folders on it.
        /// </summary>
        private string mCachePath;
        /// <summary>
        /// 获取Res单例对象
        /// </summary>
        public static ResFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    // AddComponent runs Awake at once on the new active object, so the
                    // dictionaries and managers exist before Instance returns. DontDestroyOnLoad
                    // keeps the object and its pending callbacks alive across scene loads.
                    instance = new GameObject("ResFactory").AddComponent<ResFactory>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        private static ResFactory instance;
        //本地资源mgr
        private LocalFileCacheMgr _localFileCacheMgr;

        /// <summary>
        /// Callback type for GetHostWww, which always hands it a host: either the fetched one or
        /// the default.
        /// </summary>
        private delegate void GetHostFinished(string host);

        private void Awake()
        {
            progressDic = new Dictionary<string, Action<DownloadProgress>>();
            copyProgressDic = new Dictionary<string, Action<float>>();
            _fileMgr = new ResFileMgr();
            _localFileCacheMgr = new LocalFileCacheMgr();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(string csHost, string serverHost, string cachePath, 
            bool isOffline = false,
            string dbName = "lanbetec", int fiddlerPort = 0)
        {
            if (!isInit) {
                // Normalizes the root so later concatenations and Substring offsets line up. For
                // example, "D:/cache" becomes "D:/cache/", while a path already ending in a
                // forward or back slash is kept.
                if (!cachePath.EndsWith("\\") && !cachePath.EndsWith("/")) {
                    cachePath += "/";
                }
                mCachePath = cachePath;
                IsOffline = isOffline;
                // The HTTP library is set up before the file manager is initialized.
                // SetFileCacheMgr then receives the _cacheMgr that _fileMgr exposes after its
                // Init, and the SQL client gets the same root and dbName.
                HTTPManager.Setup();
                _fileMgr.Init(csHost, serverHost, cachePath, dbName, fiddlerPort);
                _localFileCacheMgr.SetFileCacheMgr(_fileMgr._cacheMgr);
                SqlClient.Instance.Init(cachePath, dbName);
                if (!IsOffline)
                {
                    isInit = true;
                }
                else {
                    isInit = true;
                }
                // Replaces the process-wide .NET certificate validation callback with
                // MyRemoteCertificateValidationCallback. This applies to every request that
                // consults ServicePointManager, not only to this factory's downloads.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);
            }

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(string cachePath,
            bool isOffline = false,
            string dbName = "ResManagerCache", int fiddlerPort = 0)
        {
            // Unlike the host overload, a repeated call logs a warning and returns, leaving the
            // first configuration in place.
            if (isInit) {
                Debug.LogWarning("ResFactory 已被初始化");
                return;
            }
            // An empty path is rejected before anything is set up, so isInit stays false and Init
            // can be called again.
            if (string.IsNullOrEmpty(cachePath)) {
                Debug.LogError("缓存地址不能为空");
                return;
            }
            if (!cachePath.EndsWith("\\") && !cachePath.EndsWith("/")) {
                cachePath += "/";
            }
            string CsHost = "";
            string NdrHost = "";
            string fileName = "GarreLor/ResManagerConfig.json";
            // The hosts come from a JSON file shipped under StreamingAssets in the GarreLor
            // folder. It must hold non-empty NdrHost and CsHost string values.
            string file = Application.streamingAssetsPath + "/"+fileName;
            if (File.Exists(file))
            {
                JObject o = JObject.Parse(File.ReadAllText(file, System.Text.Encoding.UTF8));
                NdrHost = o["NdrHost"].ToString();
                CsHost = o["CsHost"].ToString();
                // If either host is empty, init stops with isInit still false. NdrHost is later
                // passed to ResFileMgr in the server-host position.
                if (string.IsNullOrEmpty(NdrHost)||string.IsNullOrEmpty(CsHost)) {
                    Debug.LogError("配置文件参数读取失败");
                    return;
                }
            }
            else
            {
                // A missing config file aborts init before any manager is touched.
                Debug.LogError(file+" 不存在");
                return;
            }

            mCachePath = cachePath;
            IsOffline = isOffline;
            HTTPManager.Setup();
            _fileMgr.Init(CsHost, NdrHost, cachePath, dbName, fiddlerPort);
            _localFileCacheMgr.SetFileCacheMgr(_fileMgr._cacheMgr);
            SqlClient.Instance.Init(cachePath, dbName);
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);
            // isInit is set last, only after every manager is configured, so any early return
            // above leaves the factory uninitialized and retryable.
            isInit = true;
        }
        //目前包含 windows server的  平台对应自己没有的 预计用于endless场景  如与业务无关可自行修改
        public void AddSceneData(string path) {
            string root = path;
            // Only the first .assetbundle returned directly inside windows is registered as the
            // LOD0 asset. A folder with none makes the [0] index throw IndexOutOfRangeException
            // before anything is added.
            string ab0 = Directory.GetFiles(root+"/windows", "*.assetbundle")[0];
            string rsPath = ab0.Substring(mCachePath.Length);
            string fileName = Path.GetFileNameWithoutExtension(ab0);
            // Each AddFileCache call gets a fresh GUID, the file name without extension, the LOD,
            // a category string, "WINDOWS" and the cache-relative path.
            _fileMgr._cacheMgr._fileCacheClient.AddFileCache(Guid.NewGuid().ToString(), fileName, LODValue.LOD0, "NONE", "WINDOWS", rsPath, "", "", true, false);
            // Every .config file directly in the scene folder is added the same way, with
            // "CONFIG_FILE" in place of "NONE".
            string[] configs = Directory.GetFiles(root,"*.config");
            foreach (string file in configs) {
                string fileConfigName = Path.GetFileNameWithoutExtension(file);
                string rsConfigPath = file.Substring(mCachePath.Length);
                _fileMgr._cacheMgr._fileCacheClient.AddFileCache(Guid.NewGuid().ToString(), fileConfigName, LODValue.LOD0, "CONFIG_FILE", "WINDOWS",rsConfigPath, "", "", true, false);
            }

            // The folders lod_0, lod_1 and lod_2 are searched recursively, and missing ones are
            // skipped. The loop index is cast to LODValue, so a file under lod_2 is registered
            // with (LODValue)2.
            for (int i = 0; i < 3;i++) {
                string lodPath = root + "/windows/lod_"+i;
                if (Directory.Exists(lodPath)) {
                    string[] abs = Directory.GetFiles(lodPath, "*.assetbundle", SearchOption.AllDirectories);
                    foreach (string file in abs) {
                        string fileConfigName = Path.GetFileNameWithoutExtension(file);
                        string rsConfigPath = file.Substring(mCachePath.Length);
                        _fileMgr._cacheMgr._fileCacheClient.AddFileCache(Guid.NewGuid().ToString(), fileConfigName, (LODValue)i, "NONE", "WINDOWS", rsConfigPath, "", "", true, false);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化本地资源
        /// </summary>
        /// <param name="localResDic"></param>
        public void InitLocalRes(Dictionary<string, LocalRes> localResDic)
        {
            // Replaces any earlier dictionary instead of merging with it; passing null turns the
            // overrides off.
            LocalResDic = localResDic;
        }

        private void Update()
        {
            // Pumps both managers and the main-thread task queue each frame before reporting
            // progress for every registered task.
            _fileMgr.Update();
            _localFileCacheMgr.Update();
            //进度
            MainThreadTaskManager.Instance.UpdateWork();
            // Loops over a copy of the keys because finished entries are removed inside the loop;
            // removing from a Dictionary while enumerating it directly would throw.
            foreach (var id in new List<string>(progressDic.Keys))
            {
                var progress = progressDic[id];
                if (progress != null)
                {
                    // DownloadProgress receives a delegate that queries _fileMgr each time it is
                    // called, so the receiver reads the live value, not one captured here.
                    progress.Invoke(new DownloadProgress(() =>
                    {
                        return _fileMgr.GetDownloadProgress(id);
                    }
                    ));
                    // The callback has already been given the final value this frame when progress
                    // reaches 1. The entry is then dropped so it is not called again.
                    if (_fileMgr.GetDownloadProgress(id) >= 1 && progressDic.ContainsKey(id))
                    {
                        progressDic[id] = null;
                        progressDic.Remove(id);
                    }
                }
            }

            foreach (var id in new List<string>(copyProgressDic.Keys))
            {
                var progress = copyProgressDic[id];
                if (progress != null) {
                    // Copy progress is passed as a plain float. It is read once for the callback
                    // and again for the removal check.
                    progress.Invoke(_localFileCacheMgr.GetCopyProgress(id));
                    if (_localFileCacheMgr.GetCopyProgress(id) >= 1 && copyProgressDic.ContainsKey(id)) {
                        copyProgressDic[id] = null;
                        copyProgressDic.Remove(id);
                    }
                }
            }
        }
        /// <summary>
        /// 获取Log
        /// </summary>
        /// <returns></returns>
        public string GetLogoFile(string resourceId, GetFileFinished finished
            = null, Action<DownloadProgress> progressAction = null, bool isAlwaysDown = false, ImageSize imageSize = ImageSize.Size80)
        {
            // An empty id calls finished with null synchronously and returns an empty task id, so
            // callers can test for "" to see that no request started.
            if (string.IsNullOrEmpty(resourceId))
            {
                if (finished != null)
                {
                    finished(null);
                }
                return "";
            }
            // A new GUID per call serves as the task id for progress reporting, StopDownloadTask
            // and GetDownloadProgress.
            var taskid = Guid.NewGuid().ToString();

            //如果使用本地资源
            if (IsOffline)
            {
                // In offline mode, finished runs before this method returns. It carries the cached
                // logo path, or an error message when nothing is cached, and no progress callback
                // is registered.
                var localpath = GetLogoPathByResourceId(resourceId);
                var errMsg = string.IsNullOrEmpty(localpath) ? "资源不存在" : "";
                var data = new DownloadData(taskid, resourceId, LODValue.LOD0, "", localpath, errMsg);
                if (finished != null)
                {
                    finished(data);
                }
                return taskid;
            }
            if (progressAction != null)
            {
                // Registered only when given, so Update reports logo progress only to callers that
                // asked for it.
                progressDic.Add(taskid, progressAction);
            }
            // _fileMgr performs the download; finished is wrapped so that a null callback is
            // tolerated when the data arrives.
            _fileMgr.GetLogoFile(taskid, resourceId, (data) =>
            {
                if (finished != null)
                {
                    finished(data);
                }

            }, isAlwaysDown, imageSize);
            return taskid;
        }
        /// <summary>
        /// 获取资源根据LOD
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown"></param>
        /// <returns></returns>
        public string GetAssetFileWithLod(string resourceId, LODValue lodValue, GetFileFinished finished
            = null, Action<DownloadProgress> progressAction = null, bool isAlwaysDown = false, string lanbetecCategory = "", bool important = true)
        {
            return GetAssetFilePrivate(resourceId, finished, progressAction, isAlwaysDown, lanbetecCategory, lodValue, important);
        }

        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown"></param>
        /// <returns></returns>
        /// <summary>Whether cached resources are checked for a newer version on the server before use (on by default).</summary>
        public void IsCheckUpdate(bool isCheck)
        {
            _fileMgr.CheckUpdate = isCheck;
        }

        public string GetAssetFile(string resourceId, GetFileFinished finished
            = null, Action<DownloadProgress> progressAction = null, bool isAlwaysDown = false, string lanbetecCategory = "")
        {
            // A plain fetch requests LOD0 and marks the request important.
            return GetAssetFilePrivate(resourceId, finished, progressAction, isAlwaysDown, lanbetecCategory, LODValue.LOD0, true);
        }

        /// <summary>
        /// 获取资源(按下载模型: 资源ID, LOD, 优先级)
        /// </summary>
        public string GetAssetFile(DownloadModel model, GetFileFinished finished
            = null, Action<DownloadProgress> progressAction = null, bool isAlwaysDown = false)
        {
            // The model supplies the resource id, category, LOD and priority.
            return GetAssetFilePrivate(model.ResourceId, finished, progressAction, isAlwaysDown, model.LanbeTecCategory, model.Lod, model.Important);
        }

        /// <summary>
        /// Shared path for every asset fetch overload. It validates the id, answers offline
        /// requests from the local lookup, and otherwise registers progress and starts the download
        /// under a new task id.
        /// </summary>
        private string GetAssetFilePrivate(string resourceId, GetFileFinished finished
            , Action<DownloadProgress> progressAction, bool isAlwaysDown, string lanbetecCategory,LODValue lodValue,bool important) {
            if (string.IsNullOrEmpty(resourceId)) {
                if (finished != null) {
                    finished(null);
                }
                return "";
            }
            var taskid = Guid.NewGuid().ToString();
            //如果使用本地资源
            if (IsOffline) {
                // The offline lookup goes through GetFilePathByResourceIdWithLOD, so InitLocalRes
                // overrides apply here too, and the returned data carries the requested LOD.
                var localpath = GetFilePathByResourceIdWithLOD(resourceId,lodValue,lanbetecCategory);
                var errMsg = string.IsNullOrEmpty(localpath) ? "资源不存在" : "";
                var data = new DownloadData(taskid, resourceId, lodValue, "", localpath, errMsg);
                if (finished != null) {
                    finished(data);
                }
                return taskid;
            }
            // Unlike GetLogoFile, the entry is added whether or not progressAction is null. Update
            // invokes only the non-null ones, and the fresh GUID key never collides with an
            // existing one.
            progressDic.Add(taskid, progressAction);
            _fileMgr.GetAssetFile(taskid, resourceId, (data) => {
                if (finished != null) {
                    finished(data);
                }

            }, lanbetecCategory,"",isAlwaysDown,lodValue, important);
            return taskid;
        }

        /// <summary>
        /// 获取插件,目前还没开发完
        /// </summary>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown"></param>
        /// <returns></returns>
        [Obsolete("该接口ndr目前未支持，后续会提供")]
        public string GetPluginFile(string code, string version,GetFileFinished finished
            = null, Action<DownloadProgress> progressAction = null, bool isAlwaysDown = false)
        {
            // Always returns an empty task id and never calls finished or progressAction.
            return "";
        }


        /// <summary>
        /// 通过url获取资源
        /// </summary>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown"></param>
        /// <returns></returns>
        public string GetFileByUrl(string url,GetFileFinished finished =null,  Action<DownloadProgress> progressAction = null, bool isAlwaysDown = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                if (finished != null)
                {
                    finished(null);
                }
                return "";
            }
            var taskid = Guid.NewGuid().ToString();
            //如果使用本地资源
            if (IsOffline)
            {
                // The url doubles as the key: offline it is looked up as a resource id at LOD0,
                // and online it goes to _fileMgr.GetFileByUrl.
                var localpath = GetFilePathByResourceId(url);
                var errMsg = string.IsNullOrEmpty(localpath) ? "资源不存在" : "";
                var data = new DownloadData(taskid, url, LODValue.LOD0, "", localpath, errMsg);
                if (finished != null)
                {
                    finished(data);
                }
                return taskid;
            }
            // As in GetAssetFilePrivate, the progress entry is added even when progressAction is
            // null.
            progressDic.Add(taskid, progressAction);
            _fileMgr.GetFileByUrl(taskid, url, (data) =>
            {
                if (finished != null)
                {
                    finished(data);
                }

            }, isAlwaysDown);
            return taskid;
        }

        /// <summary>
        /// 批量获取logo,目前还没开发完
        /// </summary>
        /// <param name="models"></param>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown"></param>
        /// <returns></returns>
        [Obsolete("该接口ndr目前未支持，后续会提供,待支持NDR后支持精度控制")]
        public List<DownloadModel> GetLogoFiles(List<DownloadModel> models, GetFilesFinished finished
            = null, bool isAlwaysDown = false)
        {
            // Null or empty input calls finished with null and returns null.
            if (models == null || models.Count == 0) {
                if (finished != null) {
                    finished(null);
                }
                return null;
            }
            // Each model gets a new GUID Id in place. The returned list is the caller's own list
            // with ids filled in, so results can be matched back to it.
            foreach (var model in models)
            {
                var id = Guid.NewGuid().ToString();
                model.Id = id;
            }

            // There is no offline branch here; the batch always goes to _fileMgr.
            _fileMgr.GetLogoFiles(models, (datas) =>
            {
                if (finished != null)
                {
                    finished(datas);
                }

            }, isAlwaysDown);
            return models;
        }

        /// <summary>
        /// 批量获取资源,目前还没开发完
        /// </summary>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown"></param>
        /// <returns></returns>
        [Obsolete("该接口ndr目前未支持，后续会提供,待支持NDR后支持精度控制")]
        public List<DownloadModel> GetAssetFiles(List<string> resourceIds, GetFilesFinished finished
            = null, bool isAlwaysDown = false)
        {
            // Returns null without calling finished.
            return null;
        }

        /// <summary>
        /// 批量获取资源,目前还没开发完
        /// </summary>
        /// <param name="models"></param>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown"></param>
        /// <returns></returns>
        [Obsolete("该接口ndr目前未支持，后续会提供,带NDR接口支持后才会支持精度控制")]
        public List<DownloadModel> GetAssetFiles(List<DownloadModel> models, GetFilesFinished finished
            = null, bool isAlwaysDown = false)
        {
            // Returns null without calling finished.
            return null;
        }

        /// <summary>
        /// 加载资源通过LOD控制
        /// </summary>
        /// <param name="type"></param>
        /// <param name="resourceId"></param>
        /// <param name="dgLoadFinished"></param>
        public void LoadResWithLod(LoaderResType type, string resourceId,LODValue lod,
            DelegateLoadFinished dgLoadFinished, Action<LoadProgress> progressAction = null, bool isAlwaysNew = false, string lanbetecCategory = "", bool important = true)
        {
            LoadResPrivate(type, resourceId, dgLoadFinished, progressAction, isAlwaysNew, lanbetecCategory, lod, important);
        }
        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="type"></param>
		/// <param name="dgLoadFinished"></param>
        public void LoadRes(LoaderResType type, string resourceId, DelegateLoadFinished dgLoadFinished, Action<LoadProgress> progressAction = null, bool isAlwaysNew = false, string lanbetecCategory = "")
        {
            // Like the fetch overloads, the plain form loads LOD0 and marks the request important.
            LoadResPrivate(type, resourceId, dgLoadFinished, progressAction, isAlwaysNew, lanbetecCategory, LODValue.LOD0, true);
        }
        private void LoadResPrivate(LoaderResType type, string resourceId, DelegateLoadFinished dgLoadFinished, Action<LoadProgress> progressAction, bool isAlwaysNew, string lanbetecCategory,LODValue lod,bool important)
        {
            // Loading never downloads; it only resolves an existing local path. The resource must
            // therefore already be cached or overridden, for example after GetAssetFile's finished
            // callback has run.
            string localPath = GetFilePathByResourceIdWithLOD(resourceId,lod,lanbetecCategory);
            if (string.IsNullOrEmpty(localPath))
            {
                // A missing path is reported through dgLoadFinished synchronously, with errorMsg
                // set, and never reaches ResloaderMgr.
                ResLoaderData loadData = new ResLoaderData();
                loadData.errorMsg = "localPath is null";
                dgLoadFinished(loadData);
                return;
            }
            ResloaderMgr.Instance.LoadResource(type, localPath, dgLoadFinished, progressAction, isAlwaysNew, important);
        }
        /// <summary>
        /// 加载资源根据本地路径
        /// </summary>
        /// <param name="type"></param>
        /// <param name="localPath"></param>
        /// <param name="dgLoadFinished"></param>
        public void LoadResByPath(LoaderResType type, string localPath, DelegateLoadFinished dgLoadFinished,Action<LoadProgress> progressAction =null, bool isAlwaysNew = false)
        {
            // An empty path is reported synchronously through dgLoadFinished, in the same way as a
            // failed id lookup.
            if (string.IsNullOrEmpty(localPath))
            {
                ResLoaderData loadData = new ResLoaderData();
                loadData.errorMsg = "localPath is null";
                dgLoadFinished(loadData);
                return;
            }
            // This overload passes no important flag to ResloaderMgr.LoadResource.
            ResloaderMgr.Instance.LoadResource(type, localPath, dgLoadFinished, progressAction, isAlwaysNew);
        }


        /// <summary>
        /// Starts one load per item and calls dgLoadFinished once, with all results, after the last
        /// item finishes.
        /// </summary>
        public void LoadResList(List<LoadData> loadDatas, LoadAssetsFinish dgLoadFinished)
        {
            // A null list calls dgLoadFinished with null synchronously.
            if(loadDatas==null)
            {
                if(dgLoadFinished!=null)
                {
                    dgLoadFinished.Invoke(null);
                }
                return;
            }
            // With an empty list no item callback ever runs, so dgLoadFinished is never called.
            var index = 0;
			var resLoaderDatas = new List<ResLoaderData>();
            foreach (var item in loadDatas)
            {
                // Each item's own DgLoadFinished is overwritten with this counting callback.
                // Results are appended in completion order, which can differ from the order of
                // loadDatas; for example, three items finishing in the order 2, 0, 1 produce
                // results in that order.
                item.DgLoadFinished = (ob) =>
                {
                    index++;
                    resLoaderDatas.Add(ob);
                    if (index >= loadDatas.Count)
                    {
                        dgLoadFinished.Invoke(resLoaderDatas);
                    }
                };
                ResloaderMgr.Instance.LoadResource(item,true,true);
            }
        }

        /// <summary>
        /// 加载Scene场景
        /// </summary>
        /// <param name="dgLoadFinished"></param>
        public void LoadScene(string resourceId, DelegateLoadFinished dgLoadFinished,Action<LoadProgress> progressAction =null)
        {
            // The plain form loads the LOD0 scene file.
            LoadScenePrivate(resourceId, dgLoadFinished, progressAction,LODValue.LOD0);
        }


        /// <summary>
        /// 加载Scene场景
        /// </summary>
        /// <param name="dgLoadFinished"></param>
        public void LoadSceneWithLod(string resourceId, LODValue lod, DelegateLoadFinished dgLoadFinished, Action<LoadProgress> progressAction = null)
        {
            LoadScenePrivate(resourceId, dgLoadFinished, progressAction, lod);
        }
        /// <summary>
        /// 加载Scene场景
        /// </summary>
        /// <param name="dgLoadFinished"></param>
        private void LoadScenePrivate(string resourceId, DelegateLoadFinished dgLoadFinished, Action<LoadProgress> progressAction,LODValue lod)
        {
            // Scene lookups pass no category, so only the resource id, the LOD and the default
            // category, platform and version select the file.
            var localPath = GetFilePathByResourceIdWithLOD(resourceId,lod);
            if (string.IsNullOrEmpty(localPath))
            {
                ResLoaderData loadData = new ResLoaderData();
                loadData.errorMsg = "localPath is null";
                // A scene that cannot be resolved is reported synchronously with errorMsg set.
                dgLoadFinished(loadData);
                return;
            }
            ResloaderMgr.Instance.LoadScene(localPath, dgLoadFinished, progressAction);
        }

        /// <summary>
        /// 获取Sceneroot 的GameObject
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        public GameObject GetSceneRootObj(UnityEngine.SceneManagement.Scene scene)
        {
            return SceneMgr.GetSceneRootObj(scene);
        }

        /// <summary>
        /// 设置对应场景为激活状态
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        public bool SetSceneActive(UnityEngine.SceneManagement.Scene scene)
        {
            return SceneMgr.SetSceneActive(scene);
        }

        /// <summary>
        /// Always returns a new empty list, whatever the id.
        /// </summary>
        public List<string> GetRelationResourceIds(string resourceId) {
            return new List<string>();
        }

        /// <summary>
        /// 删除缓存中指定需要
        /// </summary>
        public void DelFileCache(string resourceId, string category = "", string platform = "", string version = "")
        {
            // The plain form deletes the LOD0 entry; the category, platform and version strings go
            // to _fileMgr as given.
            DelFileCachePrivate(resourceId, category, platform, version, LODValue.LOD0);
        }

        /// <summary>
        /// 删除缓存中指定需要
        /// </summary>
        public void DelFileCacheWithLod(string resourceId,LODValue lod, string category = "", string platform = "", string version = "")
        {
            DelFileCachePrivate(resourceId, category, platform, version, lod);
        }
        /// <summary>
        /// 删除缓存中指定需要
        /// </summary>
        private void DelFileCachePrivate(string resourceId, string category, string platform, string version, LODValue lod)
        {
            _fileMgr.DelFileCache(resourceId, category, platform, version, lod);
        }
        /// <summary>
        /// 获取资源本地
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="category"></param>
        /// <param name="platform"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public string GetFilePathByResourceId(string resourceId, string category = "", string platform = "", string version = "")
        {
            // The plain form looks up LOD0.
            return GetFilePathByResourceIdPrivate(resourceId, category, platform, version, LODValue.LOD0);
        }
        /// <summary>
        /// 获取资源本地通过LOD
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="lod"></param>
        /// <param name="category"></param>
        /// <param name="platform"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public string GetFilePathByResourceIdWithLOD(string resourceId,LODValue lod,string category="",string platform="",string version="")
        {
            return GetFilePathByResourceIdPrivate(resourceId, category, platform, version, lod);
        }
        /// <summary>
        /// Resolution order: first an InitLocalRes override with a non-null entry, then the file
        /// cache through _fileMgr. An id that is present but maps to null falls through to the
        /// cache.
        /// </summary>
        private string GetFilePathByResourceIdPrivate(string resourceId, string category, string platform, string version, LODValue lod)
        {
            if (LocalResDic != null && LocalResDic.ContainsKey(resourceId))
            {
                LocalRes localRes = LocalResDic[resourceId];
                if (localRes != null)
                {
                    return localRes.Path;
                }
            }
            return _fileMgr.GetFilePathByResourceId(resourceId, category, platform, version,lod);
        }

        /// <summary>
        /// 获取Logo缓存路径
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public string GetLogoPathByResourceId(string resourceId)
        {
            // Also used by GetLogoFile's offline branch, where an empty result becomes the
            // "resource missing" error message.
            return _fileMgr.GetLogoPathByResourceId(resourceId);
        }
        /// <summary>
        /// 获取全部任务的当前速度
        /// </summary>
        /// <returns></returns>
        public long GetAllDownloadSpeed()
        {
            return _fileMgr.GetAllDownloadSpeed();
        }
        /// <summary>
        /// 下载进度接口
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public float GetDownloadProgress(string id)
        {
            return _fileMgr.GetDownloadProgress(id);
        }
        /// <summary>
        /// 速度计算关闭
        /// 影响GetAllDownloadSpeed
        /// </summary>
        public void CloseSpeedCalculate()
        {
            _fileMgr.CloseSpeedCalculate();
        }

        /// <summary>
        /// 停止下载任务
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public void StopDownloadTask(string id)
        {
            // Takes a task id returned by one of the fetch methods.
            _fileMgr.StopDownloadTask(id);
        }
        /// <summary>
        /// 清空缓存目录
        /// </summary>
        /// <returns></returns>
        public void ClearCaches()
        {
            // Clears the cache through _fileMgr.ClearCaches; ClearNetCacheFile calls a separate
            // _fileMgr.ClearCacheFile.
            _fileMgr.ClearCaches();
        }
        /// <summary>
        /// 阻止数据库缓存操作
        /// </summary>
        public void CloseCache()
        {
            _fileMgr.CloseCache();
        }

        #region 本地资源操作接口
        //获取本地文件MD5
        public string GetLocalResFileMd5(string resID) {
            // Looks up the MD5 through the local cache manager by resource id.
            return _localFileCacheMgr.GetResMD5(resID);
        }

        /// <summary>
        /// 将本地文件复制到缓存中
        /// 
        /// </summary>
        /// <returns></returns>
        [Obsolete("该接口不建议使用，可以改为使用 SaveLocalResourceToCache")]
        public void SaveLocalFileToCahce(string localFile, AddLocalResourcesFinish finish, Action<float> progressAction) {
            // Only existence is checked here, whereas SaveLocalResourceToCache validates through
            // CheckResPath. A missing file calls finish with a null result and a message.
            if (!File.Exists(localFile)) {
                finish(null, "文件不存在");
                return;
            }
            var taskID = Guid.NewGuid().ToString();
            if (progressAction != null) {
                // Copy progress goes into copyProgressDic, which Update feeds from GetCopyProgress
                // until it reaches 1.
                copyProgressDic.Add(taskID, progressAction);
            }
            var list = new List<string>();
            list.Add(localFile);
            _localFileCacheMgr.AddLocalResToCache(taskID, list, finish);
        }
        /// <summary>
        /// 将本地文件夹中的文件批量添加缓存
        /// </summary>
        /// <returns></returns>
        [Obsolete("该接口不建议使用，可以改为使用 SaveLocalResourcesToCache")]
        public void SaveLocalFilesToCahce(List<string> listFiles, AddLocalResourcesFinish finish, Action<float> progressAction) {
            if (listFiles == null) {
                finish(null, "文件列表不合法");
                return;
            }
            // Duplicates are removed first, then every file must exist. The first missing file
            // aborts the whole batch before any copy starts: [a, a, b] with b missing reports b
            // and copies nothing.
            listFiles = listFiles.Distinct().ToList<string>();
            for (int i = 0; i < listFiles.Count; ++i) {
                if (!File.Exists(listFiles[i])) {
                    finish(null, listFiles[i]+" 文件不存在");
                    return;
                }
            }
            var taskID = Guid.NewGuid().ToString();
            if (progressAction != null) {
                copyProgressDic.Add(taskID, progressAction);
            }
            _localFileCacheMgr.AddLocalResToCache(taskID, listFiles, finish);
        }

        /// <summary>
        /// 将资源添加缓存
        /// </summary>
        /// <param name="resPath"></param>
        /// <returns></returns>
        public void SaveLocalResourceToCache(string resPath, AddLocalResourcesFinish finish, Action<float> progressAction) {
            // CheckResPath returns an empty string for an acceptable path and a message otherwise;
            // the message goes straight to finish.
            var checkMsg = _localFileCacheMgr.CheckResPath(resPath);
            if (!string.IsNullOrEmpty(checkMsg)) {
                finish(null, checkMsg);
                return;
            }
            var taskID = Guid.NewGuid().ToString();
            if (progressAction != null) {
                copyProgressDic.Add(taskID, progressAction);
            }
            var list = new List<string>();
            list.Add(resPath);
            _localFileCacheMgr.AddLocalResToCache(taskID, list, finish);
        }
        /// <summary>
        /// 将资源批量添加缓存
        /// </summary>
        /// <returns></returns>
        public void SaveLocalResourcesToCache(List<string> listRes, AddLocalResourcesFinish finish, Action<float> progressAction) {
            if (listRes == null) {
                finish(null, "资源列表不合法");
                return;
            }
            // Unlike SaveLocalFilesToCahce, an empty list is rejected with its own message.
            if (listRes.Count == 0) {
                finish(null, "资源列表为空");
                return;
            }
            // Removes duplicates, then applies all-or-nothing validation: the first path
            // CheckResPath rejects aborts the batch before any task id is made.
            listRes = listRes.Distinct().ToList<string>();
            for (int i = 0; i < listRes.Count; ++i) {
                var checkMsg = _localFileCacheMgr.CheckResPath(listRes[i]);
                if (!string.IsNullOrEmpty(checkMsg)) {
                    finish(null, checkMsg);
                    return;
                }
            }
            var taskID = Guid.NewGuid().ToString();
            if (progressAction != null) {
                copyProgressDic.Add(taskID, progressAction);
            }
            _localFileCacheMgr.AddLocalResToCache(taskID, listRes, finish);
        }
        /// <summary>
        /// 导出缓存资源到本地目录
        /// </summary>
        /// <param name="listResID"></param>
        /// <param name="destPath"></param>
        /// <param name="finish"></param>
        /// <summary>
        /// Copies a local file into the cache as a new local resource kept at the model's level and
        /// category; finish gets the new resource id with its model (or an error).
        /// </summary>
        public void SaveLocalResourceToCacheByModel(BasicModel model, AddLocalResourcesByModelFinish finish, Action<float> progressAction) {
            // Validates model.LocalPath in the same way as a single resource.
            var checkMsg = _localFileCacheMgr.CheckResPath(model.LocalPath);
            if (!string.IsNullOrEmpty(checkMsg)) {
                finish(null, checkMsg);
                return;
            }
            var taskID = Guid.NewGuid().ToString();
            if (progressAction != null) {
                copyProgressDic.Add(taskID, progressAction);
            }
            // The model's Lod and LanbeTecCategory are passed to the copy. The inner callback maps
            // every returned key to this same model, so a result {id: path} becomes {id: model},
            // and a null result stays null.
            _localFileCacheMgr.AddLocalResToCache(taskID, new List<string> { model.LocalPath }, (files, errMsg) => {
                finish(files == null ? null : files.ToDictionary(f => f.Key, f => model), errMsg);
            }, model.Lod, model.LanbeTecCategory);
        }

        /// <summary>The folder of the cache that path names, with a trailing separator; created when missing.</summary>
        public string GetCachePath(CachePath path) {
            // For example, with root "D:/cache/", TEMPORARY gives "D:/cache/temp/" and any other
            // value gives the root itself.
            string folder = path == CachePath.TEMPORARY ? mCachePath + "temp/" : mCachePath;
            if (!Directory.Exists(folder)) {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }

        public void ExportResFromCache(List<string> listResID, string destPath, ExportCacheFinish finish, Action<float> progressAction) {
            // Validation failures hand the requested id list back to finish, together with a
            // message.
            if (listResID == null || listResID.Count == 0) {
                finish(listResID, "ID列表不能为空");
                return;
            }
            if (string.IsNullOrEmpty(destPath)) {
                finish(listResID, "保存目录不能为空");
                return;
            }
            // The destination is created if needed, then given a trailing separator, so "E:/out"
            // becomes "E:/out/".
            if (!Directory.Exists(destPath)) {
                Directory.CreateDirectory(destPath);
            }

            if (!destPath.EndsWith("/") && !destPath.EndsWith("\\"))
            {
                destPath += "/";
            }

            // Duplicate ids are removed so that each resource is exported once.
            listResID = listResID.Distinct().ToList<string>();
            var taskID = Guid.NewGuid().ToString();
            if(progressAction!=null)
            {
                copyProgressDic.Add(taskID, progressAction);
            }
            _localFileCacheMgr.ExportResCache(taskID, listResID, destPath, (listIDs, errMsg) => {
                // The progress entry is removed as soon as the export reports back, even if Update
                // has not yet seen progress 1. Dictionary.Remove on a key Update already dropped
                // simply returns false.
                copyProgressDic.Remove(taskID);
                finish(listIDs, errMsg);
            }, true);
        }
        /// <summary>
        /// 从本地目录导入缓存文件
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="finish"></param>
        /// <param name="bCover"></param>
        public void ImportResToCache(string sourcePath, ImportCacheFinish finish, Action<float> progressAction, bool bCover = true) {
            // Only emptiness is checked here; whether the folder exists is left to ImportResCache.
            if (string.IsNullOrEmpty(sourcePath)) {
                finish(null, "导入目录不能为空");
                return;
            }
            var taskID = Guid.NewGuid().ToString();
            if (progressAction != null) {
                copyProgressDic.Add(taskID, progressAction);
            }
            // The progress entry is removed when the import reports back, as in
            // ExportResFromCache; bCover is forwarded and defaults to true.
            _localFileCacheMgr.ImportResCache(taskID, sourcePath, (listIDs, errMsg) => {
                copyProgressDic.Remove(taskID);
                finish(listIDs, errMsg);
            }, bCover);
        }

        /// <summary>
        /// 中断添加/导入/导出任务
        /// </summary>
        public void StopLocalFileCacheTask() {
            // Stops add, import and export tasks through the local manager; copyProgressDic is not
            // touched here.
            _localFileCacheMgr.StopLocalFileCacheTask();
        }

        /// <summary>
        /// 清空临时目录
        /// </summary>
        public void ClearTmpLocalFile() {
            // Clears the local manager's file directory.
            _localFileCacheMgr.ClearLocalFileDir();
        }

        /// <summary>
        /// 清空缓存文件
        /// </summary>
        public void ClearNetCacheFile() {
            // Clears cache files through _fileMgr.ClearCacheFile, which is separate from
            // ClearCaches.
            _fileMgr.ClearCacheFile();
        }
        #endregion

        #region 第三方插件加载
        /// <summary>
        /// Instantiates a prefab from a slash path that is read relative to both StreamingAssets
        /// and Resources. It tries an asset bundle file first, then Resources.Load, and returns
        /// null with a log entry when neither yields a GameObject. For example, "Plugin/Button"
        /// tries the bundle "Plugin/Button.ab" under StreamingAssets with asset name "Button", then
        /// the Resources path "Plugin/Button".
        /// </summary>
        public static GameObject LoadThirdPluginsRes(string path)
        {
            var abName = GetABPathByMoudle(path);
            var assetName = GetAssetName(path);
            if (File.Exists(abName))
            {
                //预制体资源优先从AB加载
                var bundle = AssetBundle.LoadFromFile(abName);
                if (bundle != null)
                {
                    // Reading .asset on the request waits until the async load has completed, so
                    // the asset is available here. Unload(false) then frees the bundle but keeps
                    // the loaded asset for Instantiate.
                    var asset = bundle.LoadAssetAsync(assetName).asset;
                    bundle.Unload(false);
                    if (asset != null)
                    {
                        // The as cast yields null for an asset that is not a GameObject, which
                        // falls through to the Resources path.
                        var go = Instantiate(asset) as GameObject;
                        if (go != null)
                        {
                            return go;
                        }
                    }
                }
            }
            
            //ab包中没有找到则去本地Resources文件夹下寻找
            var p = path;
            var prefab = Resources.Load<GameObject>(p);
            if (prefab != null)
            {
                var go = GameObject.Instantiate<GameObject>(prefab);
                if (go != null)
                {
                    return go;
                }
            }
            Debug.LogErrorFormat("ResourceLoadUtils.LoadGameObjectByPath error: cannot be load " + assetName);
            return null;
        }

        /// <summary>
        /// Same two-step lookup as the path overload, but the bundle is moudle/assetName under
        /// StreamingAssets plus .ab, and the Resources path is moudle/assetName.
        /// </summary>
        [Obsolete("为了兼容NuGet的目录结构，请使用通过路径获取的方式")]
        public static GameObject LoadThirdPluginsRes(string moudle,string assetName)
        {
            var abName = GetABPathByMoudle(moudle, assetName);
            if (File.Exists(abName))
            {
                //预制体资源优先从AB加载
                var bundle = AssetBundle.LoadFromFile(abName);
                if (bundle != null)
                {
                    var asset = bundle.LoadAssetAsync(assetName).asset;
                    bundle.Unload(false);
                    if (asset != null)
                    {
                        var go = Instantiate(asset) as GameObject;
                        if (go != null)
                        {
                            return go;
                        }
                    }
                }
            }
            
            //ab包中没有找到则去本地Resources文件夹下寻找
            var p = GetPrefabPathByMoudle(moudle, assetName);
            var prefab = Resources.Load<GameObject>(p);
            if (prefab != null)
            {
                var go = GameObject.Instantiate<GameObject>(prefab);
                if (go != null)
                {
                    return go;
                }
            }
            Debug.LogErrorFormat("ResourceLoadUtils.LoadGameObjectByPath error: cannot be load " + assetName);
            return null;
        }
        /// <summary>
        /// 根据本地模块和资源名称获取资源路径
        /// </summary>
        /// <param name="moudle">资源所属本地模块</param>
        /// <param name="assetName">资源名称</param>
        /// <returns></returns>
        private static string GetPrefabPathByMoudle(string moudle, string assetName)
        {
            return moudle + "/" + assetName;
        }
        
        /// <summary>
        /// 根据资源路径获取资源名称
        /// </summary>
        /// <param name="assetPath"></param>
        /// <returns></returns>
        private static string GetAssetName(string assetPath)
        {
            // Takes the last slash-separated segment, so "a/b/Button" gives "Button". A path
            // without any slash logs an error and returns "".
            var strs = assetPath.Split('/');
            if (strs.Length < 2)
            {
                Debug.LogError(assetPath + " 资源路径不正确");
                return "";
            }
            return strs[strs.Length-1];
        }
        
        /// <summary>
        /// 通过本地模块和资源名获取ab包路径
        /// </summary>
        /// <param name="moudle"></param>
        /// <param name="assetName"></param>
        /// <returns></returns>
        private static string GetABPathByMoudle(string moudle, string assetName)
        {
            var abName = Application.streamingAssetsPath + "/" + moudle + "/" + assetName;
            // .ab is appended only when the name does not already contain it, so "Button" becomes
            // "Button.ab" while "Button.ab" is kept.
            if (!assetName.Contains(ResourceABPackage))
            {
                abName = abName + ResourceABPackage;
            }
            return abName;
        }
        /// <summary>
        /// 通过资源路径获取ab包路径
        /// </summary>
        /// <param name="assetPath"></param>
        /// <returns></returns>
        private static string GetABPathByMoudle(string assetPath)
        {
            // Same suffix rule as the two-argument form, applied to the whole path.
            var abName = Application.streamingAssetsPath + "/" + assetPath;
            if (!assetPath.Contains(ResourceABPackage))
            {
                abName = abName + ResourceABPackage;
            }
            return abName;
        }
        #endregion
        /// <summary>
        /// 获取临时目录下的文件
        /// </summary>
        /// <returns></returns>
        private List<string> GetAllCahceTmp()
        {
            return _fileMgr.GetAllCahceTmp();
        }

        /// <summary>
        /// 将对象类转换为json
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        string GetJson(object o)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(o);
        }

        /// <summary>
        /// jSON解析异常处理
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="v"></param>
        /// <returns></returns>
        T GetObject<T>(string v)where T:class
        {
            // Null or empty text returns null without parsing. A parse failure is logged and also
            // returns null, so callers cannot tell the two cases apart.
            if (string.IsNullOrEmpty(v)) {
                return default(T);
            }
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(v);
            }
            catch (Exception e)
            {
                Debug.LogError("GetObject Error:" + e);
                return default(T);
            }
        }

        /// <summary>
        /// 获取服务器IP地址
        /// </summary>
        /// <param name="defaultHost"></param>
        /// <param name="finish"></param>
        void GetCsHost(string defaultHost,GetHostFinished finish)
        {
            // Runs GetHostWww as a coroutine on this component, so finish is called on a later
            // frame.
            StartCoroutine(GetHostWww(defaultHost, finish));
        }

        /// <summary>
        /// 为适应Https增加异常处理
        /// </summary>
        /// <param name="defaultHost"></param>
        /// <param name="finish"></param>
        /// <returns></returns>
        System.Collections.IEnumerator GetHostWww(string defaultHost,GetHostFinished finish)
        {
            // The request always uses the http scheme and the fixed path /v0.1/hosts on
            // defaultHost.
            var http = string.Format("http://{0}", defaultHost);
            var hostUrl = "/v0.1/hosts";
            var url = http + hostUrl;
            var _path = new Uri(url);
            var request = new HTTPRequest(_path);
            request.MethodType = HTTPMethods.Get;
            request.Send();
            // Yielding the request as a coroutine resumes only after it has finished, whether with
            // a response or with an exception.
            yield return StartCoroutine(request);
            // Any error falls back to defaultHost, so finish is called on each return path through
            // this method.
            var errMsg = HttpError(request);
            if (!string.IsNullOrEmpty(errMsg))
            {
                finish(defaultHost);
                Debug.LogError("GetHostWww error:" + errMsg);
                yield break;
            }
            // private and public are C# keywords and cannot be field names, so the text is
            // rewritten to privateHost and publicHost before JsonUtility maps it onto CsHost. The
            // replacement applies to every occurrence in the body, not only to keys.
            var wwwResult = JsonUtility.FromJson<CsHost>(request.Response.DataAsText.Replace("private", "privateHost").Replace("public", "publicHost"));
            if (wwwResult == null||wwwResult.data==null || wwwResult.data.hosts == null)
            {
                finish(defaultHost);
                yield break;
            }
            var hosts = wwwResult.data.hosts;
            // The first public download host is used only when the list exists and its first entry
            // is non-empty; otherwise defaultHost is kept.
            if (hosts.download.publicHost != null && hosts.download.publicHost.Count >0 && !string.IsNullOrEmpty(hosts.download.publicHost[0]))
            {
                finish(hosts.download.publicHost[0]);
            }
            else
            {
                finish(defaultHost);
            }
        }

        /// <summary>
        /// 针对Https情况下进行异常处理
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        string HttpError(HTTPRequest request){
            // Returns an empty string on success, otherwise a message that includes the request
            // URI. With no response it gives the exception message or a generic service error; a
            // non-success response gives its status code and message.
            var resultMessage = string.Empty;
            if (request.Response == null)
            {
                if (request.Exception != null)
                {
                    resultMessage = request.Exception.Message + ", url:" + request.CurrentUri;
                }
                else
                {
                    resultMessage = "service error, url:" + request.CurrentUri;
                }
            }
            else if (!request.Response.IsSuccess)
            {
                resultMessage = "error code :" + request.Response.StatusCode + ", message : " + request.Response.Message + ", url:" + request.CurrentUri;
            }
            return resultMessage;
        }

        /// <summary>
        /// HTTPS信任证书问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        bool MyRemoteCertificateValidationCallback(System.Object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Starts as accepted and is returned unchanged when the policy reports no errors.
            bool isOk = true;
            // A missing certificate or a host name mismatch is never accepted.
            if ((sslPolicyErrors & (System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch | System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable)) != System.Net.Security.SslPolicyErrors.None)
            {
                return false;
            }
            // If there are errors in the certificate chain, look at each error to determine the cause.
            if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None)
            {
                // Any chain status other than RevocationStatusUnknown triggers a rebuild of the
                // chain with online revocation checks on every element and a one-minute retrieval
                // timeout, and a failed build marks the certificate rejected. A chain whose only
                // statuses are RevocationStatusUnknown is accepted, and the rebuild can run once
                // per qualifying status.
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    if (chain.ChainStatus[i].Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        chain.ChainPolicy.RevocationFlag = System.Security.Cryptography.X509Certificates.X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.Online;
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = System.Security.Cryptography.X509Certificates.X509VerificationFlags.NoFlag;
                        if (!chain.Build((System.Security.Cryptography.X509Certificates.X509Certificate2)certificate))
                        {
                            isOk = false;
                        }
                    }
                }
            }
            return isOk;
        }
    
        /// <summary>
        /// The player shell's (101) cache below the host's cloud folder: the factory is initialized there (with the
        /// hosts of its config) unless it already is.
        /// </summary>
        public void ResetCachePath(string cachePath)
        {
            // Uses the config-file overload with its default dbName in online mode; once
            // initialized, this call does nothing.
            if (!isInit) Init(cachePath);
        }

        /// <summary>The content service of another area (101's hosts by area).</summary>
        public void SetCsHost(string csHost)
        {
            // Before Init the host is dropped, not stored for later use.
            if (isInit) _fileMgr.ResetCsHost(csHost);
        }

        /// <summary>The resource service of another area (101's hosts by area).</summary>
        public void SetNDRHost(string ndrHost)
        {
            // Before Init the host is dropped, not stored for later use.
            if (isInit) _fileMgr.ResetServerHost(ndrHost);
        }
    }
}
