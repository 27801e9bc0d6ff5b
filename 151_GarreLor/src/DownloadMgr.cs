/*
 * Resolves a resource given by GUID, plugin code or plain URL into a concrete download address,
 * then hands the file to a DownloadClinet that does the transfer and reports back through
 * DownloadFinished callbacks. A GUID request first asks DownloadApi for the resource's metadata.
 * It then picks a preview cover for logos, or a platform- and LOD-specific location otherwise, and
 * rewrites that location through the CsHost realUrl endpoint. Pending GUID requests are tracked in
 * DownloadingTaskList, so a repeated request for the same resource joins the existing one. Init
 * must run before any other member, and Update only forwards to the client's Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Web;
using UnityEngine;

namespace GarreLor
{
    internal class DownloadMgr
    {
        private bool isInit;
        private static DownloadMgr instance;

        /// <summary>
        /// Does the actual transfers; every download, speed and progress query and every stop
        /// request is forwarded to it by id.
        /// </summary>
        private DownloadClinet _downloadClinet;
        /// <summary>
        /// Static so that the static GetRealDownUrl can read it; ResetCsHost changes it for every
        /// address built after the call.
        /// </summary>
        private static string CsHost;
        public DownloadApi _downloadApi;
        
        /// <summary>
        /// GUID requests whose metadata query or file transfer is still pending. An entry is
        /// removed on every completion and failure path, which lets a later identical request start
        /// afresh.
        /// </summary>
        private List<DownloadInfo> DownloadingTaskList;
        
        
        /// <summary>
        /// Only the first call has any effect; later calls are ignored even with different hosts,
        /// so ResetCsHost or ResetServerHost is the way to change them afterwards.
        /// </summary>
        public void Init(string csHost, string serverHost,int fiddlerPort = 0)
        {
            if (!isInit)
            {
                isInit = true;

                _downloadClinet = new DownloadClinet();
                CsHost = csHost;
                _downloadApi = new DownloadApi(serverHost,fiddlerPort);

                DownloadingTaskList = new List<DownloadInfo>();
            }
        }

        /// <summary>
        /// Affects only URLs built after this call; downloads already queued keep the address they
        /// were given.
        /// </summary>
        public void ResetCsHost(string csHost)
        {
            CsHost = csHost;
        }

        public void ResetServerHost(string serverHost)
        {
            _downloadApi.ResetServerHost(serverHost);
        }

        public void Update()
        {
            _downloadClinet.Update();
        }
        /// <summary>
        /// 通过guid获取下载地址,自动下载
        /// </summary>
        public void DownloadLogoByGuid(string id, string guid, string localFloder, DownloadFinished finished,
            ImageSize imageSize,bool important)
        {
            // Logos always use LOD0 and no category. Because an empty platform is passed,
            // GetAssetByGuid defaults it to WINDOWS and the category to NONE.
            var downloadInfo = new DownloadInfo(id, guid, localFloder, "", "", LODValue.LOD0);
            downloadInfo.FileType = FileType.Logo;
            GetAssetByGuid(downloadInfo, finished, "",imageSize, important);
        }

        public void DownloadAssetByGuid(string id, string guid, string localFloder, DownloadFinished finished,
            string lanbeTecCategory, string platform,LODValue lod,bool important)
        {
            // The fixed Size80 only matters on the logo branch of GetAssetByGuid; asset requests
            // pick their address from tech_info instead.
            var downloadInfo = new DownloadInfo(id, guid, localFloder, lanbeTecCategory,"",lod);
            GetAssetByGuid(downloadInfo, finished,platform, ImageSize.Size80, important);
        }

        public void DownloadPlugin(string id, string code, string version, string localFloder, DownloadFinished finished = null)
        {
            var downloadInfo = new DownloadInfo(id);
            downloadInfo.FileType = FileType.Plugin;
            downloadInfo.Code = code;
            downloadInfo.Version = version;
            downloadInfo.LocalFloder = localFloder;
            
            // The plugin's metadata is fetched first. A null info or any error text ends the
            // request with one callback and no transfer. Otherwise the server's version and id
            // replace the requested ones, and the file is always queued as important.
            _downloadApi.GetPlugin(code, version, (info, error) =>
            {
                if (info == null || !(string.IsNullOrEmpty(error)))
                {
                    downloadInfo.Error = "文件不存在";
                    downloadInfo.downloadProgress = () => 1;
                    if (finished != null)
                    {
                        DownloadData data = new DownloadData(id, code, LODValue.LOD0, version, "",
                            downloadInfo.Error);
                        finished.Invoke(data);
                    }
                    
                    return;
                }
                downloadInfo.Url = GetRealDownUrl(info.SourceFile);
                downloadInfo.Version = info.Version;
                downloadInfo.ResourceId = info.Id;
                // FileName is appended to the folder string with no separator inserted.
                downloadInfo.LocalPath = downloadInfo.LocalFloder + downloadInfo.FileName;
                DownLoadAssetFromCs(downloadInfo, finished,true);
            }, null);
        }

        public void DownloadByUrl(string id, string url, string localFloder, DownloadFinished finished,bool important)
        {
            try
            {
                // Percent-encodes characters such as spaces ("a b.png" becomes "a%20b.png") before
                // validation, so such URLs can pass IsUrl.
                url = HttpUtility.UrlPathEncode(url);
            }
            catch (Exception ex)
            {
                ;
            }
            var downloadInfo = new DownloadInfo(id);
            downloadInfo.FileType = FileType.UnKnow;
            downloadInfo.LocalFloder = localFloder;
            // An invalid address or an empty folder is reported once through finished, with the
            // URL in the resource-id slot, and nothing is queued.
            if (!IsUrl(url))
            {
                downloadInfo.downloadProgress = () => 1;
                downloadInfo.Error = "url不正确, url:" + url;
                if (finished != null)
                {
                    DownloadData data = new DownloadData(id, url, LODValue.LOD0, "", "", downloadInfo.Error);
                    finished.Invoke(data);
                }
                
                return;
            }
            if (string.IsNullOrEmpty(localFloder))
            {
                downloadInfo.downloadProgress = () => 1;
                downloadInfo.Error = "文件不存在";
                if (finished != null)
                {
                    DownloadData data = new DownloadData(id, url, LODValue.LOD0, "", "", downloadInfo.Error);
                    finished.Invoke(data);
                }
                
                return;
            }
            downloadInfo.Url = url;
            downloadInfo.LocalPath = downloadInfo.LocalFloder + downloadInfo.FileName;
            // A plain URL has no resource id or version, so both are stored empty for the result.
            downloadInfo.ResourceId = "";
            downloadInfo.Version = "";
            DownLoadAssetFromCs(downloadInfo, finished,important);
        }
        
        public void StopDownloadTask(string id)
        {
            _downloadClinet.StopDownloadTask(id);
        }

        public void StopAllDownloadTask()
        {
            _downloadClinet.StopAllDownloadTask();
        }

        public long GetDownloadSpeed(string id)
        {
            return _downloadClinet.GetDownloadSpeed(id);
        }

        /// <summary>
        /// Reading the total switches speed calculation on as a side effect; it stays on until
        /// CloseSpeedCalculate is called.
        /// </summary>
        public long GetAllDownloadSpeed()
        {
            _downloadClinet.SetSpeedCalculate(true);
            return _downloadClinet.AllDownloadSpeed;
        }

        public void CloseSpeedCalculate()
        {
            _downloadClinet.SetSpeedCalculate(false);
        }

        public float GetDownloadProgress(string id)
        {
            return _downloadClinet.GetDownloadProgress(id);
        }

        /// <summary>
        /// Marks every entry as a logo before the batch lookup. An empty or null list is answered
        /// at once with a null result list rather than an empty one.
        /// </summary>
        public void DownloadLogos(List<DownloadInfo> downloadInfos, DownloadListFinished finished = null)
        {
            if (downloadInfos == null || downloadInfos.Count == 0)
            {
                if (finished != null)
                {
                    finished.Invoke(null);
                }
                return;
            }

            foreach (var downloadInfo in downloadInfos)
            {
                downloadInfo.FileType = FileType.Logo;
            }
            GetAssetsByGuid(downloadInfos, finished);
        }
        
        /// <summary>
        /// Same shape as DownloadLogos but tags the entries as resources; callers see a null list
        /// for empty input.
        /// </summary>
        public void DownloadAssets(List<DownloadInfo> downloadInfos, DownloadListFinished finished = null)
        {
            if (downloadInfos == null || downloadInfos.Count == 0)
            {
                if (finished != null)
                {
                    finished.Invoke(null);
                }
                return;
            }
            
            foreach (var downloadInfo in downloadInfos)
            {
                downloadInfo.FileType = FileType.Resource;
            }
            GetAssetsByGuid(downloadInfos, finished);
        }

        #region Private

        /// <summary>
        /// Validates the GUID and folder, fills in the default platform and category, and joins an
        /// identical pending request if there is one. Otherwise it fetches metadata, picks the
        /// address and queues the transfer. Each ending invokes the accumulated
        /// DownloadFinishCallback (if set) after removing the task from DownloadingTaskList.
        /// </summary>
        private void GetAssetByGuid(DownloadInfo downloadInfo, DownloadFinished finished,string platform,ImageSize imageSize, 
            bool important)
        {
            // This failure happens before the task is tracked, so only this caller's finished is
            // notified. IsGuid requires the hyphenated 8-4-4-4-12 hex form.
            if (!IsGuid(downloadInfo.ResourceId) || string.IsNullOrEmpty(downloadInfo.LocalFloder))
            {
                downloadInfo.Error = "参数缺失";
                downloadInfo.downloadProgress = () => 1;
                if (finished != null)
                {
                    DownloadData data = new DownloadData(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.Lod, downloadInfo.Version, downloadInfo.LocalPath,
                        downloadInfo.Error);
                    finished.Invoke(data);
                }
                
                return;
            }

           
            // Defaults are applied before the duplicate search so the stored task already holds
            // the platform and category used for the metadata query; an empty or NONE platform
            // becomes WINDOWS.
            downloadInfo.Platform = platform == Platform.NONE.ToString() || string.IsNullOrEmpty(platform) ?
                Platform.WINDOWS.ToString() : platform;
            if (string.IsNullOrEmpty(downloadInfo.LanbeTecCategory))
            {
                downloadInfo.LanbeTecCategory = LanbeTecCategory.NONE.ToString();
            }

            // When a matching request is pending, this caller's callback and progress are chained
            // onto it, and no second metadata query or transfer starts. Late joiners are still
            // notified because the finish paths below read DownloadFinishCallback at the moment
            // they fire.
            foreach (var task in DownloadingTaskList)
            {
                if (downloadInfo.IsSameResource(task))
                {
                    task.DownloadFinishCallback += finished;
                    task.downloadProgress += downloadInfo.downloadProgress;
                    return;
                }
            }
            downloadInfo.DownloadFinishCallback = finished;
            
            DownloadingTaskList.Add(downloadInfo);
            _downloadApi.GetDownloadInfo(downloadInfo.ResourceId, downloadInfo.LanbeTecCategory, downloadInfo.Platform,
                (info, error) =>
                {
                    // A missing tech_info, preview or life_cycle counts as failure even when error
                    // is empty; in that case the reported Error is empty or null.
                    if (info == null || info.tech_info == null || info.preview == null || info.life_cycle == null || !string.IsNullOrEmpty(error))
                    {
                        downloadInfo.Error = error;
                        downloadInfo.downloadProgress = () => 1;
                        DownloadingTaskList.Remove(downloadInfo);
                        if (downloadInfo.DownloadFinishCallback != null)
                        {
                            DownloadData data = new DownloadData(downloadInfo.Id, downloadInfo.ResourceId,
                                downloadInfo.Lod, downloadInfo.Version, downloadInfo.LocalPath,
                                downloadInfo.Error);
                            downloadInfo.DownloadFinishCallback.Invoke(data);
                        }

                        return;
                    }
                   

                    var url = "";
                    var item = info.tech_info;
                    // Logos take a preview cover at the requested size; everything else is chosen
                    // from tech_info by category, platform and LOD.
                    if (downloadInfo.FileType == FileType.Logo)
                    {
                        url = info.preview.GetCover(ImageSizeModel.GetImageSize(imageSize));
                    }
                    else
                    {
                        url = GetUrlPathByTecinfo(item, downloadInfo.LanbeTecCategory, downloadInfo.Platform,
                            downloadInfo.Lod);
                    }
                    if (string.IsNullOrEmpty(url))
                    {
                        Debug.LogError("url is null, guid:" + downloadInfo.ResourceId);
                        downloadInfo.Error = "资源不存在";
                        downloadInfo.downloadProgress = () => 1;
                        DownloadingTaskList.Remove(downloadInfo);
                        if (downloadInfo.DownloadFinishCallback != null)
                        {
                            DownloadData data = new DownloadData(downloadInfo.Id, downloadInfo.ResourceId,
                                downloadInfo.Lod, downloadInfo.Version, downloadInfo.LocalPath, downloadInfo.Error);
                            downloadInfo.DownloadFinishCallback.Invoke(data);
                        }

                        return;
                    }

                    // The chosen location becomes a realUrl request on CsHost, and last_update
                    // becomes the version stored with the result.
                    var realUrl = GetRealDownUrl(url);
                    downloadInfo.Url = realUrl;
                    downloadInfo.Version = info.life_cycle.last_update;
                    downloadInfo.LocalPath = downloadInfo.LocalFloder + downloadInfo.FileName;

                    // The wrapper removes the task from the pending list before notifying, so a
                    // callback that immediately asks for the same resource starts a new download
                    // instead of joining a finished one.
                    DownLoadAssetFromCs(downloadInfo,finishedInfo =>
                    {
                        DownloadingTaskList.Remove(downloadInfo);
                        if (downloadInfo.DownloadFinishCallback != null)
                        {
                            downloadInfo.DownloadFinishCallback.Invoke(finishedInfo);
                        }
                    }, important);
                }, exception =>
                {
                    // Exception path of the metadata query: the same cleanup and notification as
                    // the other failures, with the exception text as Error.
                    Debug.LogError("GetAssetByGuid ERROR, guid:" + downloadInfo.ResourceId + ", exception :" + exception);
                    downloadInfo.Error = exception;
                    downloadInfo.downloadProgress = () => 1;
                    DownloadingTaskList.Remove(downloadInfo);
                    if (downloadInfo.DownloadFinishCallback != null)
                    {
                        DownloadData data = new DownloadData(downloadInfo.Id, downloadInfo.ResourceId,
                            downloadInfo.Lod, downloadInfo.Version, downloadInfo.LocalPath, downloadInfo.Error);
                        downloadInfo.DownloadFinishCallback.Invoke(data);
                    }

                });
        }

        /// <summary>
        /// Queues one transfer and reports its outcome through finished. Progress is read live from
        /// the client by id. On Failded or Stop the error is kept and progress is pinned at 1;
        /// otherwise the id reported by the client replaces the original.
        /// </summary>
        private void DownLoadAssetFromCs(DownloadInfo downloadInfo, DownloadFinished finished, bool important)
        {
            var id = downloadInfo.Id;
            // The id is captured in a local so the progress lambda keeps querying the original id
            // even after downloadInfo.Id is replaced below.
            downloadInfo.downloadProgress = () => GetDownloadProgress(id);
            _downloadClinet.AddDownloadTask(id, downloadInfo.Url, downloadInfo.LocalPath, (nid, error, status,localPath) =>
            {
                // The path reported by the client overrides the one computed by the caller.
                downloadInfo.LocalPath = localPath;
                if (status == DownloadStatus.Failded.ToString() || status == DownloadStatus.Stop.ToString())
                {
                    downloadInfo.Error = error;
                    downloadInfo.downloadProgress = () => 1;
                }
                else
                {
                    downloadInfo.Id = nid;
                }

                if (finished != null)
                {
                    var data = new DownloadData(downloadInfo);
                    finished.Invoke(data);
                }
            }, important);
        }

        private void GetAssetsByGuid(List<DownloadInfo> downloadInfos, DownloadListFinished finished = null)
        {
            
        }
        
        private void DownLoadAssetsFromCs(List<DownloadInfo> downloadInfos, DownloadListFinished finished, bool important)
        {
            var index = 0;
            foreach (var downloadInfo in downloadInfos)
            {
                if (string.IsNullOrEmpty(downloadInfo.Url))
                {
                    downloadInfo.Error = "资源不存在";
                    downloadInfo.downloadProgress = () => 1;
                    index++;
                    if (index >= downloadInfos.Count)
                    {
                        var datas = new List<DownloadData>();
                        foreach (var info in downloadInfos)
                        {
                            var data = new DownloadData(info);
                            data.Platform = info.Platform;
                            data.LanbeTecCategory = info.LanbeTecCategory;
                            datas.Add(data);
                        }
                        if (finished != null)
                        {
                            finished.Invoke(datas);
                        }
                        return;
                    }
                    continue;
                }

                if (downloadInfo.DownProgress >= 1.0f)
                {
                    index++;
                    if (index >= downloadInfos.Count)
                    {
                        var datas = new List<DownloadData>();
                        foreach (var info in downloadInfos)
                        {
                            var data = new DownloadData(info);
                            data.Platform = info.Platform;
                            data.LanbeTecCategory = info.LanbeTecCategory;
                            datas.Add(data);
                        }
                        if (finished != null)
                        {
                            finished.Invoke(datas);
                        }
                    }
                    continue;
                }
                
                _downloadClinet.AddDownloadTask(downloadInfo.Id, downloadInfo.Url, downloadInfo.LocalPath, (nid, error, status,localPath) =>
                {
                    index++;
                    downloadInfo.LocalPath = localPath;
                    if (status == DownloadStatus.Failded.ToString() || status == DownloadStatus.Stop.ToString())
                    {
                        downloadInfo.Error = error;
                        downloadInfo.downloadProgress = () => 1;
                    }
                    else
                    {
                        downloadInfo.Id = nid;
                    }

                    if (index >= downloadInfos.Count)
                    {
                        var datas = new List<DownloadData>();
                        foreach (var info in downloadInfos)
                        {
                            var data = new DownloadData(info);
                            data.Platform = info.Platform;
                            data.LanbeTecCategory = info.LanbeTecCategory;
                            datas.Add(data);
                        }
                        if (finished != null)
                        {
                            finished.Invoke(datas);
                        }
                    }
                }, important);
            }
        }

        private static string GetRealDownUrl(string location)
        {
            return "http://" + CsHost + "/v0.1/realUrl?path=/" + location.Substring(location.IndexOf("/") + 1);
        }

        /// <summary>
        /// Accepts only the hyphenated 8-4-4-4-12 hex form in either case; braces or a bare
        /// 32-digit string are rejected.
        /// </summary>
        private static bool IsGuid(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            var reg = "^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$";
            return Regex.Match(str, reg, RegexOptions.IgnoreCase).Success;
        }

        private static bool IsUrl(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            var reg = @"^(http|https|ftp)\://[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&$%\$#\=\(\)~])*$";
            return Regex.Match(str, reg, RegexOptions.IgnoreCase).Success;
        }
        
        /// <summary>
        /// A location is usable when it is non-empty, has no ".pkg" starting within its last five
        /// characters, and is not under /ndr/resource/temp. For "a/b.pkg" (Length 7), ".pkg" sits
        /// at 3 and 3 &lt; 2 fails, so it is rejected. A location without ".pkg" gives -1 and
        /// passes only if it has at least five characters.
        /// </summary>
        private bool IsLocationEnable(string location)
        {
            return !string.IsNullOrEmpty(location) && 
                   location.LastIndexOf(".pkg") < location.Length - 5 && 
                   location.IndexOf("/ndr/resource/temp") < 0;
        }

        /// <summary>
        /// Returns the first usable location in a fixed order, or "" when none qualifies.
        /// CONFIG_FILE looks only at config. Android prefers an mp3 href, then the LOD-specific
        /// android entry, then android, then source. Any other platform tries the LOD-specific pc
        /// entry, then source, href, pc, pc_LOD0 and config; a PC request at LOD1 with no usable
        /// pc_LOD1 falls back to source.
        /// </summary>
        private string GetUrlPathByTecinfo(DownloadBody.Tech_infoItem item, string vrcategory, string platform, LODValue lod)
        {
            if (vrcategory == LanbeTecCategory.CONFIG_FILE.ToString())
            {
                if (!(IsLocationEnable(item.config.location)))
                {
                    return "";
                }
                return item.config.location;
            }

            if (platform == Platform.ANDROID.ToString())
            {
                if (IsLocationEnable(item.href.location) && item.href.location.ToLower().Contains(".mp3"))
                {
                    return item.href.location;
                }

                // LOD values other than 0 to 2 skip straight to the fallbacks below.
                switch (lod)
                {
                    case LODValue.LOD0:
                        if (IsLocationEnable(item.android.location))
                        {
                            return item.android.location;
                        }
                        break;
                    case LODValue.LOD1:
                        if (IsLocationEnable(item.android_LOD1.location))
                        {
                            return item.android_LOD1.location;
                        }
                        break;
                    case LODValue.LOD2:
                        if (IsLocationEnable(item.android_LOD2.location))
                        {
                            return item.android_LOD2.location;
                        }
                        break;
                }

                if (IsLocationEnable(item.android.location))
                {
                    return item.android.location;
                }

                if (IsLocationEnable(item.source.location))
                {
                    return item.source.location;
                }
            }
            else
            {
                switch (lod)
                {
                    case LODValue.LOD0:
                        if (IsLocationEnable(item.pc.location))
                        {
                            return item.pc.location;
                        }
                        break;
                    case LODValue.LOD1:
                        if (IsLocationEnable(item.pc_LOD1.location))
                        {
                            return item.pc_LOD1.location;
                        }
                        break;
                    case LODValue.LOD2:
                        if (IsLocationEnable(item.pc_LOD2.location))
                        {
                            return item.pc_LOD2.location;
                        }
                        break;
                }

                if (IsLocationEnable(item.source.location))
                {
                    return item.source.location;
                }
                if (IsLocationEnable(item.href.location))
                {
                    return item.href.location;
                }

                if (IsLocationEnable(item.pc.location))
                {
                    return item.pc.location;
                }
                if (IsLocationEnable(item.pc_LOD0.location))
                {
                    return item.pc_LOD0.location;
                }

                if (IsLocationEnable(item.config.location))
                {
                    return item.config.location;
                }
            }

            return "";
        }
        #endregion

        /// <summary>
        /// Invoked for a single request whether it succeeded or failed; failures carry their error
        /// text in the data.
        /// </summary>
        public delegate void DownloadFinished(DownloadData data);

        public delegate void DownloadListFinished(List<DownloadData> datas);
    }
}
