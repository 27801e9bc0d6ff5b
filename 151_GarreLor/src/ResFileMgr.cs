/*
 * Fetches resource files, logos and URL downloads for callers. It answers from the local file
 * cache when it can; otherwise it downloads the file and records it in the cache. Init creates the
 * DownloadMgr and FileCacheMgr that every other method uses, so it must run first. Each Get method
 * reports through a callback: synchronously for a bad id or a local hit, or later from the
 * download callback once the cache record has been saved. FileDic remembers the local path handed
 * out per task id, and GetDownloadProgress uses it to report 1 for tasks answered from disk.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Text.RegularExpressions;
using UnityEngine;


namespace GarreLor
{
    internal class ResFileMgr
    {
        /// <summary>
        /// Guards Init, so a second call keeps the existing managers and ignores its new arguments.
        /// </summary>
        private bool isInit = false;   

        /// <summary>Whether a cached resource is checked against the server's version before it is used (031's setting).</summary>
        public bool CheckUpdate = true;

        private DownloadMgr _downloadMgr;
        public FileCacheMgr _cacheMgr;

        /// <summary>
        /// Maps a task id to the local path last passed to its callback, or to an empty string in
        /// several failure cases. GetDownloadProgress treats any non-empty value as complete.
        /// </summary>
        private Dictionary<string, string> FileDic=new Dictionary<string, string>();

        /// <summary>
        /// 根据简易接口初始化
        /// </summary>
        public void Init(string csHost, string serverHost, string dataPath, string dbName="", int fiddlerPort = 0)
        {
            if (isInit == false)
            {
                _downloadMgr = new DownloadMgr();
                _downloadMgr.Init(csHost, serverHost, fiddlerPort);
                _cacheMgr = new FileCacheMgr();
                _cacheMgr.Init(dataPath, dbName);
                isInit = true;
            }
        }

        public void ResetCsHost(string csHost) {
            _downloadMgr.ResetCsHost(csHost);
        }

        public void ResetServerHost(string serverHost) {
            _downloadMgr.ResetServerHost(serverHost);
        }


        public void Update()
        {
            _downloadMgr.Update();
        }
        /// <summary>
        /// 结束委托
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public delegate void GetFileFinished(DownloadData data);

        /// <summary>
        /// Callback for the list methods. It can receive null, which GetLogoFiles passes for an
        /// empty request.
        /// </summary>
        public delegate void GetFilesFinished(List<DownloadData> datas);




        /// <summary>
        /// 获取LOGO 图片 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="resourceId"></param>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown">无论是否存在是否强行下载再保存一次</param>
        public void GetLogoFile(string id, string resourceId, GetFileFinished finished, bool isAlwaysDown,ImageSize imageSize , bool important = true)
        {
            // Checks run in order. A resource id that is not GUID-shaped fails at once. An
            // existing local logo is returned unless isAlwaysDown is set. Otherwise the logo is
            // downloaded into the logo cache folder.
            if (!IsGuid(resourceId)) {
                FileDic[id] = "";
                DownloadData download = new DownloadData(id, resourceId, LODValue.LOD0, "", "", "输入参数不正确");
                if (finished != null)
                {
                    finished(download) ;
                }
                return;
            }
            string localPath = "";
            //根据这个查询本地缓存资源.
            if ( IsLocalLogoExist(resourceId, out localPath)&&isAlwaysDown==false)
            {
                DownloadData data = new DownloadData(id, resourceId, LODValue.LOD0, "", localPath, "");
                FileDic[id] = localPath;
                if (finished != null)
                {
                    finished(data);
                }
                return;
            }
            string floderPath = _cacheMgr.GetLogoCacheFloder() ;
            //调用下载模块去DownloadModel  
            _downloadMgr.DownloadLogoByGuid(id, resourceId, floderPath, (DownloadData data) =>
             {            
                if (data != null && string.IsNullOrEmpty(data.Error) && string.IsNullOrEmpty(data.LocalPath) == false)
                {
                    try
                    {
                        // The record keeps CACHE_LOGO_PATH plus the file name, not the absolute
                        // download path. A save that throws is logged, and finished still receives
                        // the result.
                        _cacheMgr.SaveLogoCache(data.Id, resourceId, _cacheMgr.CACHE_LOGO_PATH + GetFileName(data.LocalPath));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("GetLogoFile Exception:" + e);
                    }
                }
                
                if (finished != null)
                {
                    finished(data);
                }
                
            },
           imageSize, important);
        }

        /// <summary>
        ///获取资源文件
        /// </summary>
        /// <param name="id"></param>
        /// <param name="resourceId"></param>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown">无论是否存在是否强行下载再保存一次</param>
        public void GetAssetFile(string id, string resourceId, GetFileFinished finished,string lanbeTecCategory, string platform, bool isAlwaysDown, LODValue lod, bool important)
        {
            // A resource id that is not GUID-shaped fails here, with FileDic set to empty, before
            // any cache or server lookup.
            if (!IsGuid(resourceId)) {
                FileDic[id] = "";
                DownloadData download = new DownloadData(id, resourceId, lod, "", "", "输入参数不正确");
                if (finished != null)
                {
                    finished(download);
                }
                return;
            }
            // Set inside the server callback below, once it decides whether a new download is
            // needed.
            bool bDownload = false;
            //先看本地是否已经下载过相同资源且是最新的
            FileCacheData cacheData = _cacheMgr.FindFileCacheByResourceId(resourceId, lanbeTecCategory, platform,"", lod);
            //如果本地已有缓存资源, 则跳过查询服务器这一步
            if (cacheData != null && cacheData.IsLocal)
            {
                string localPath = "";
                // An entry marked IsLocal is answered from disk only, and the server is never
                // asked. If its file is gone, the request fails rather than downloading again.
                if (IsLocalFileExist(resourceId, lanbeTecCategory, platform, lod, out localPath))
                {
                    DownloadData data = new DownloadData(id, resourceId, lod, "", localPath, "");
                    FileDic[id] = localPath;
                    if (finished != null)
                    {
                        finished(data);
                    }
                    return;
                }
                else
                {
                    DownloadData download = new DownloadData(id, resourceId, lod, "", "", "没有找到该资源");
                    FileDic[id] = localPath;
                    if (finished != null)
                    {
                        finished(download);
                    }
                    return;
                }
            }
            // Without the update check a cached copy still on disk is used as it is.
            string cachedPath;
            // cacheData must exist here, so a resource that was never recorded still goes to the
            // server even with CheckUpdate off.
            if (!CheckUpdate && !isAlwaysDown && cacheData != null && IsLocalFileExist(resourceId, lanbeTecCategory, platform, lod, out cachedPath))
            {
                FileDic[id] = cachedPath;
                if (finished != null)
                {
                    finished(new DownloadData(id, resourceId, lod, "", cachedPath, ""));
                }
                return;
            }
            //根据resourceId重定向到人服务器上拿到信息
            _downloadMgr._downloadApi.GetDownloadInfo(resourceId, lanbeTecCategory, platform, (DownloadBody info, string error) =>
            {
                // A failed or incomplete server answer falls back to a local copy. If isAlwaysDown
                // is set there is no fallback, and the request fails.
                if (info == null || info.tech_info==null || info.preview==null || info.life_cycle==null || !string.IsNullOrEmpty(error))
                {
                    //拿不到重定向后的链接,是否加载本地缓存
                    string localPath = "";
                    DownloadData data;
                    if (IsLocalFileExist(resourceId,lanbeTecCategory, platform, lod, out localPath) && isAlwaysDown == false)
                    {
                        data = new DownloadData(id, resourceId, lod, "", localPath, "");
                        FileDic[id] = localPath;
                        if (finished != null)
                        {
                            finished(data);
                        }
                        return;
                    }           
                    FileDic[id] = "";                
                    data = new DownloadData(id, resourceId, lod, "", "", "查找不到对应的资源");
                    if (finished != null)
                    {
                        finished(data);
                    }
                    return;
                }
                else
                {
                    // Download when nothing is recorded, when the recorded Version differs from
                    // life_cycle.last_update, or when isAlwaysDown is set. Example: recorded "3"
                    // against server "4" downloads; equal values fall through to the disk check
                    // below.
                    if (cacheData == null)
                    {
                        bDownload = true;
                    }
                    else
                    {
                        //服务器版本与本地保存的版本不一致则重新下载
                        if (cacheData.Version != info.life_cycle.last_update)
                        {
                            bDownload = true;
                        }
                    }
                    if (isAlwaysDown)
                    {
                        bDownload = true;
                    }
                    if (!bDownload)
                    {
                        //增加获取本地没过期但文件被删除的资源下载
                        string localPath = "";
                        bDownload = !IsLocalFileExist(resourceId, lanbeTecCategory, platform, lod, out localPath);
                        if (bDownload == false)
                        {
                            DownloadData data = new DownloadData(id, resourceId, lod, "", localPath, "");
                            FileDic[id] = localPath;
                            if (finished != null)
                            {
                                Debug.Log("使用本地 === " + localPath);
                                finished(data);
                            }
                            return;
                        }                   
                    }                                    
                }                
                //拿到服务器信息,存入数据库,调用下载模块去DownloadModel  
                string floderPath = _cacheMgr.GetFileCacheFloder();
                // The download is queued with the same category, platform, LOD and priority flag
                // as the request.
                _downloadMgr.DownloadAssetByGuid(id, resourceId, floderPath, (DownloadData data) =>
                 {
                     if (data != null && string.IsNullOrEmpty(data.Error) && string.IsNullOrEmpty(data.LocalPath) == false)
                     {
                         try
                         {
                             // The record stores CACHE_FILE_PATH plus the file name, with the
                             // category, platform and LOD as passed in. A save failure is logged,
                             // and finished is still called.
                             _cacheMgr.SaveFileCache(id, resourceId, _cacheMgr.CACHE_FILE_PATH + GetFileName(data.LocalPath), lod, lanbeTecCategory, platform, data.Version);
                         }
                         catch (Exception e)
                         {
                             Debug.LogError("GetAssetFile:" + e);
                         }
                     }

                     if (finished != null)
                     {
                         finished(data);
                     }
                     
                 },
                lanbeTecCategory, platform, lod, important);

            }, null);            
        }

        /// <summary>
        /// The URL itself is the cache key, with no category or platform, so the local lookup falls
        /// back to IsLocalFileExist's defaults. The only check on the URL is that it is not empty.
        /// Downloads go to the other-files cache folder.
        /// </summary>
        public void GetFileByUrl(string id, string url, GetFileFinished finished, bool isAlwaysDown, bool important = true)
        {
            if (string.IsNullOrEmpty(url))
            {
                DownloadData download = new DownloadData(id, url, LODValue.LOD0, "", "", "url为空");
                if (finished != null)
                {
                    finished(download);
                }
                return;
            }
            //先判断本地是否有这个任务的结存
            string localPath = "";
            if (IsLocalFileExist(url, "", "", LODValue.LOD0, out localPath) && isAlwaysDown == false)
            {
                FileDic[id] = localPath;
                DownloadData data = new DownloadData(id, url, LODValue.LOD0, "", localPath, "");
                if (finished != null)
                {
                    finished(data);
                }
                return;
            }

            string floderPath = _cacheMgr.GetOtherCacheFloder();
            _downloadMgr.DownloadByUrl(id, url, floderPath, (DownloadData data) =>
            {
                
                if (data != null)
                {
                    //保存到文件缓存
                    if (string.IsNullOrEmpty(data.Error) && string.IsNullOrEmpty(data.LocalPath) == false)
                    {
                        try
                        {
                            // Only a download with no error and a non-empty local path is
                            // recorded, keyed by task id and URL with LOD0.
                            _cacheMgr.SaveFileCache(id, url, _cacheMgr.CACHE_OTHER_PATH + GetFileName(data.LocalPath), LODValue.LOD0, lanbeTecCategory:"", platform:"");
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("GetFileByUrl:" + e);
                        }
                    }
                }
                if (finished != null)
                {
                    finished(data);
                }
                
            },important);

        }

        /// <summary>
        /// Besides stopping the download, the cache manager is asked to delete its entry for this
        /// task id.
        /// </summary>
        public void StopDownloadTask(string id)
        {
            _downloadMgr.StopDownloadTask(id);
            _cacheMgr.DelCache(id);
        }

        /// <summary>
        /// 得到具体速度的bytes
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public long GetDownloadSpeed(string id)
        {
            return _downloadMgr.GetDownloadSpeed(id);
        }

        /// <summary>
        /// 得到所有下载任务的总速度
        /// </summary>
        /// <returns></returns>
        public long GetAllDownloadSpeed()
        {
            return _downloadMgr.GetAllDownloadSpeed();
        }
        public void CloseSpeedCalculate() {
            _downloadMgr.CloseSpeedCalculate();
        }

        /// <summary>
        /// An empty id gives 0. A task answered with a non-empty path in FileDic gives 1 without
        /// asking the download manager; otherwise the download manager supplies the progress.
        /// </summary>
        public float GetDownloadProgress(string id)
        {
            if (string.IsNullOrEmpty(id)) return 0;
            if (FileDic.ContainsKey(id) && !string.IsNullOrEmpty(FileDic[id])) {
                return 1;
            }
            return _downloadMgr.GetDownloadProgress(id);
        }


        /// <summary>
        /// 获取Logo 列表
        /// </summary>
        /// <param name="downloadModels"></param>
        /// <param name="finished"></param>
        /// <param name="isAlwaysDown"></param>
        public void GetLogoFiles(List<DownloadModel> downloadModels,  GetFilesFinished finished = null, bool isAlwaysDown = false)
        {
            // A null or empty list calls finished with null rather than with an empty list.
            if (downloadModels == null || downloadModels.Count == 0)
            {
                if (finished != null)
                {
                    finished(null);
                }
                return;
            }
            List<DownloadData> existDatas = new List<DownloadData>();
            List<DownloadInfo> downloadInfos = new List<DownloadInfo>();
            string floderPath = _cacheMgr.GetLogoCacheFloder();
            if (isAlwaysDown == false)
            {
                //先判断本地是否有这个任务的结存
                string localPath = "";
                // Stays true only if every requested logo is on disk, in which case the server is
                // skipped entirely.
                bool isLocalExist = true;
                foreach (var item in downloadModels)
                {
                    if (IsLocalLogoExist(item.ResourceId, out localPath))
                    {
                        FileDic[item.Id] = localPath;
                        DownloadData data = new DownloadData(item.Id, item.ResourceId, LODValue.LOD0, "", localPath, "");
                        existDatas.Add(data);
                    }
                    else
                    {
                        downloadInfos.Add(new DownloadInfo(item.Id, item.ResourceId, floderPath, "", "", LODValue.LOD0));
                        isLocalExist = false;
                    }
                }
                //如果本地都存在，那么不请求服务器
                if (isLocalExist)
                {
                    if (finished != null)
                    {
                        finished(existDatas);
                    }
                    return;
                }
            }
            else
            {
                foreach (var item in downloadModels)
                {
                    var downloadInfo = new DownloadInfo(item.Id, item.ResourceId, floderPath, "", "", LODValue.LOD0);
                    downloadInfos.Add(downloadInfo);
                }
            }

            // Only the missing logos are requested, or all of them when isAlwaysDown is set. The
            // callback saves a cache record for each successful download, then appends the local
            // hits after the downloaded results. If the download manager returns null, the caller
            // gets only the local hits.
            _downloadMgr.DownloadLogos(downloadInfos, (List<DownloadData> datas) =>
            {
                if (datas != null)
                {
                    foreach (var data in datas)
                    {
                        if (string.IsNullOrEmpty(data.Error) && string.IsNullOrEmpty(data.LocalPath) == false)
                        {
                            try
                            {
                                _cacheMgr.SaveLogoCache(data.Id, data.ResourceId, _cacheMgr.CACHE_LOGO_PATH + GetFileName(data.LocalPath));
                            }
                            catch (Exception e)
                            {
                                Debug.LogError("GetLogoFiles:" + e);
                            }
                        }
                    }
                    datas.AddRange(existDatas);
                }
                else
                {
                    datas = existDatas;
                }
                if (finished != null)
                {
                    finished(datas);
                }
            });
        }

        public string GetFilePathByResourceId(string resourceId,string category,string platform,string version, LODValue lodValue = LODValue.LOD0)
        {
            return _cacheMgr.GetFilePathByResourceId(resourceId, category, platform,version, lodValue);
        }

        public string GetLogoPathByResourceId(string resourceId) {
            return _cacheMgr.GetLogoPathByResourceId(resourceId);
        }

        public void DelFileCache(string resourceId,string category="",string platform="",string version="", LODValue lod = LODValue.LOD0) {
            _cacheMgr.DelFileCache(resourceId, category, platform, version, lod);
        }

        /// <summary>
        /// 清空资源缓存
        /// </summary>
        public void ClearCaches()
        {
            _downloadMgr.StopAllDownloadTask();
            _cacheMgr.Clear();
        }

        public void CloseCache()
        {
            _cacheMgr.CloseCache();
        }

        /// <summary>
        /// 清楚所有资源数据
        /// </summary>
        public void ClearCacheFile()
        {
            // Deletes the file cache folder and everything in it, then clears the file cache
            // records; a missing folder is skipped.
            DirectoryInfo dir = new DirectoryInfo(_cacheMgr.GetFileCacheFloder());
            if (dir.Exists)
            {
                dir.Delete(recursive: true);
            }
            _cacheMgr.ClearFileCache();
        }

        /// <summary>
        /// Lists the resource ids in the cache manager's records and keeps only GUID-shaped ones.
        /// Records keyed any other way, such as by URL, are left out.
        /// </summary>
        public List<string> GetAllCahceTmp()
        {
            List<string> dataLs = new List<string>();
            var ary = _cacheMgr.GetAllCacheDataTmp();
            foreach (var data in ary)
            {
                if (IsGuid(data.ResourceId)) {
                    dataLs.Add(data.ResourceId);
                }
            }
            return dataLs;
        }
        /// <summary>
        /// 查询本地是否存在对应资源，若存在，返回本地地址，若不存在，返回空
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="localPath"></param>
        /// <returns></returns>
        private bool IsLocalLogoExist(string resourceId, out string localPath)
        {
            localPath = _cacheMgr.GetLogoPathByResourceId(resourceId);
            // The logo lookup uses only the resource id, with no category, platform or LOD. A
            // record whose file has been deleted counts as absent.
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A blank category becomes LanbeTecCategory.NONE, and a blank or NONE platform becomes
        /// WINDOWS, before the lookup with an empty version. Example: platform "" is looked up as
        /// "WINDOWS". Returns true only when the recorded path is non-empty and the file exists;
        /// localPath is set even when it returns false.
        /// </summary>
        private bool IsLocalFileExist(string resourceId,string category,string platform,LODValue lod, out string localPath)
        {
            if (string.IsNullOrEmpty(category))
            {
                category = GetDefaultCategory().ToString();
            }
            if (string.IsNullOrEmpty(platform) || platform==Platform.NONE.ToString())
            {
                platform = GetDefaultPlatform().ToString();
            }
            localPath = _cacheMgr.GetFilePathByResourceId(resourceId, category, platform,"", lod);
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath) ) {
               return true;
            }
            return false;
        }

        /// <summary>
        /// Fallbacks that IsLocalFileExist uses when a caller passes no category or platform.
        /// </summary>
        private LanbeTecCategory GetDefaultCategory() {
            return LanbeTecCategory.NONE;
        }
        private Platform GetDefaultPlatform() {
            return Platform.WINDOWS;
        }

        /// <summary>
        ///  通过本地文件路径得到文件名
        /// </summary>
        /// <param name="localPath"></param>
        /// <returns></returns>
        private string GetFileName(string localPath)
        {
            if (string.IsNullOrEmpty(localPath))
            {
                return "";
            }
            FileInfo fileinfo;
            // Returns the name with its extension. A path that makes FileInfo throw gives an empty
            // string.
            try
            {
                fileinfo = new FileInfo(localPath);
                return fileinfo.Name;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Accepts the 8-4-4-4-12 hex form in either letter case with no braces, for example
        /// 1234abcd-12ab-34CD-56ef-1234567890ab. Ids wrapped in braces or without hyphens fail.
        /// Null and empty give false without running the regex.
        /// </summary>
        private static bool IsGuid(string str)
        {
            if(string.IsNullOrEmpty(str))
            {
                return false;
            }
            Regex r = new Regex(@"^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            return r.Match(str).Success;
        }
    }
}
