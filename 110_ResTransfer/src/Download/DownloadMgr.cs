/*
 * Queues and runs resource downloads for a Unity scene and reports each outcome to a callback as a
 * JSON-serialized DownloadResult. A job added through AddDownloadWork waits in listWaitDownload
 * until the ExeDownload coroutine starts it, with no more than MaxDownload running at once. Each
 * job first fetches the resource's details from ResourceApi and checks the cached update time in
 * FileCacheMgr, then picks a preview or tech-info entry. It turns that entry's location into a
 * realUrl address on the CS host and hands the transfer to DownloadClinet. Coroutines then poll
 * DownloadClinet's status once per frame until the file is done, and DownloadClinet itself is
 * ticked from this component's Update. The batch entry points DownloadPreviews and
 * DownloadResources skip the queue, resolve every item through GetResourceInfos and wait on all of
 * them together in WaitDownloadFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using ResTransfer.HttpClient.NDRHttpClient;
using NDRHttpClient = ResTransfer.HttpClient.NDRHttpClient; // NDRHttpClient.ResourceApi names the namespace by its last part
using System.Collections;
using BestHTTP;
using System.Text.RegularExpressions;
using ResTransfer.Download.DownloadClient;
using ResTransfer.FileCache;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
 
namespace ResTransfer.Download
{
    public class DownloadMgr : MonoBehaviour
    {
        /// <summary>
        /// Set by a static initializer before this field is first used, so
        /// ResTransferCompontent.Instance must already be able to supply the CS host by then. Every
        /// address built by GetRealDownUrl starts with this value.
        /// </summary>
        private static string CsHost = ResTransferCompontent.Instance.GetCSHost();

        /// <summary>
        /// 最大同时下载数
        /// </summary>
        public int MaxDownload = 3;
        /// <summary>
        /// 当前正在下载数目
        /// </summary>
        public int CurDownload = 0;
        /// <summary>
        /// 是否全部取消下载
        /// </summary>
        public bool bStopAllDownload = false;
        /// <summary>
        /// 等待下载队列
        /// </summary>
        private List<DownloadWork> listWaitDownload = new List<DownloadWork>();

        private static DownloadMgr instance;
        public static DownloadMgr Instance
        {
            get
            {
                // Lazy singleton: the first access creates a dedicated GameObject that carries
                // this component.
                if (instance == null)
                {
                    instance = new GameObject("DownloadMgr").AddComponent<DownloadMgr>();
       
                    // Keeps the manager, its queue and its running coroutines alive across scene
                    // loads.
                    DontDestroyOnLoad(instance.gameObject);
                    
                    // The queue loop is started here, once, when the instance is created; nothing
                    // else starts ExeDownload.
                    instance.StartCoroutine(instance.ExeDownload());
                }
                return instance;
            }
        }

        /// <summary>
        /// 下载任务数
        /// </summary>
        public int DownloadTaskCount = 0;

        /// <summary>
        /// Endless coroutine. Every pass through the loop yields once, so at most one queued job
        /// starts per frame. For example, with MaxDownload 3 and five jobs queued, frames 1 to 3
        /// start one job each; the remaining two wait until a callback lowers CurDownload below 3.
        /// </summary>
        IEnumerator ExeDownload()
        {
            while (true)
            {
                if (CurDownload < MaxDownload)
                {
                    if (listWaitDownload.Count <= 0)
                    {
                        yield return null;
                        continue;
                    }
                    DownloadWork downloadWork = listWaitDownload[0];
                    listWaitDownload.RemoveAt(0);

                    // The stop flag is checked at dequeue time as well, so jobs queued before
                    // StopAllDownload still get a stop result rather than being dropped.
                    // CurDownload is left unchanged because no job was started.
                    if (bStopAllDownload)
                    {
                        var errorInfo = GetObject<DownloadInfoData>(downloadWork.downloadData);
                        var errorResult = new DownloadResult(errorInfo.DownloadID, errorInfo.ResourceId, errorInfo.LocalFloder,@"停止下载");
                        downloadWork.finished(GetJson(errorResult));
                        yield return null;
                        continue;
                    }
                    // Only the exact tag "png" takes the preview path. Every other tag goes to the
                    // resource path.
                    if (downloadWork.filetag == "png")
                    {
                        DownloadPreviewByGuid(downloadWork.downloadData, downloadWork.filetag, (result) =>
                        {
                            CurDownload--;
                            downloadWork.finished(result);
                        });
                    }
                    else
                    {
                        DownloadResourceByGuid(downloadWork.downloadData, downloadWork.filetag, (result) =>
                        {
                            CurDownload--;
                            downloadWork.finished(result);
                        });
                    }
                    // The count goes up after the job has been started. If the job failed
                    // synchronously, for example because the save folder was empty, its callback
                    // has already subtracted one, so the net change is zero: 2 becomes 1 in the
                    // callback, then 2 again here.
                    CurDownload++;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Asks defaultHost for its host list and passes the first public download host to finish.
        /// It falls back to defaultHost on an HTTP error, an unparsed body, or an empty first
        /// public entry. The reply always arrives through finish, never as a return value.
        /// </summary>
        private IEnumerator GetHostWww(string defaultHost, GetHostFinished finish)
        {
            string url = string.Format("{0}/v0.1/hosts", defaultHost);
            var request = new HTTPRequest(new Uri(url), HTTPMethods.Get);
            request.Send();
            // The BestHTTP request is yielded as a nested coroutine, so execution resumes here
            // only after the request has completed.
            yield return StartCoroutine(request);
            if (!string.IsNullOrEmpty(HttpError(request)))
            {
                finish(defaultHost);
                yield break;
            }

            // The keys "private" and "public" are renamed in the raw text so that JsonUtility can
            // map them onto the privateHost and publicHost fields. The replacement applies to
            // every occurrence in the text.
            var body = JsonUtility.FromJson<CsHostBody>(request.Response.DataAsText.Replace("private", "privateHost").Replace("public", "publicHost"));
            if (body == null || body.data == null || body.data.hosts == null)
            {
                finish(defaultHost);
                yield break;
            }
            var hosts = body.data.hosts;
            if (hosts.download.publicHost != null && hosts.download.publicHost.Count > 0 && !string.IsNullOrEmpty(hosts.download.publicHost[0]))
            {
                string scheme = new Uri(url).Scheme;
                finish(string.Format("{0}://{1}", scheme, hosts.download.publicHost[0]));
            }
            else
            {
                finish(defaultHost);          
            }
        }

        /// <summary>
        /// Must be called on a live instance, because it starts a coroutine on this component. The
        /// chosen host arrives later through finish.
        /// </summary>
        public void GetCndCsHost(string defaultHost, GetHostFinished finish)
        {
            StartCoroutine(GetHostWww(defaultHost, finish));
        }

        void Update()
        {
            // DownloadClinet is advanced from this component, once per frame.
            DownloadClinet.Instance.Update();
        }

        public void AddDownloadWork(string jsondata, string strFileTag, DownloadFinished finished)
        {
            // While stopped, the callback runs synchronously, before this method returns, with a
            // stop error built from the parsed jsondata. The work is not queued.
            if (bStopAllDownload)
            {
                var errorInfo = GetObject<DownloadInfoData>(jsondata);
                var errorResult = new DownloadResult(errorInfo.DownloadID, errorInfo.ResourceId, errorInfo.LocalFloder, @"停止下载");
                finished(GetJson(errorResult));
                return;
            }
            // The job keeps the raw JSON and is parsed again only when ExeDownload starts it.
            DownloadWork downloadWork = new DownloadWork(jsondata, strFileTag, finished);
            listWaitDownload.Add(downloadWork);
        }

        /// <summary>
        /// 根据资源Guid下载资源预览图到本地
        /// </summary>
        public void DownloadPreviewByGuid(string jsondata, string strPreviewTag, DownloadFinished finished)
        {
            // Path for a preview image. It validates the save folder, fetches the resource details
            // asynchronously, may answer from cache, picks a preview entry, builds the download
            // address, and then runs DownLoadAssetFromCs. Every exit path calls finished exactly
            // once, either synchronously or from the detail callback.
            var infoData = GetObject<DownloadInfoData>(jsondata);
            // An empty or missing folder is rejected before any network request is made.
            if (string.IsNullOrEmpty(infoData.LocalFloder))
            {
                DownloadResult errorResult = new DownloadResult(infoData.DownloadID, infoData.ResourceId, "", "保存目录不能为空");
                finished(GetJson(errorResult));
                return;
            }

            DownloadInfo downloadInfo = new DownloadInfo(infoData.DownloadID, infoData.ResourceId, infoData.UserID, infoData.LocalFloder);
            downloadInfo.FileTag = strPreviewTag;


            NDRHttpClient.ResourceApi.Instance.GetResourceDetailInfo(infoData.ResourceId, (resInforData) =>
            {
                if (!resInforData.IsSuccess)
                {
                    // The progress is forced to 1 (complete) before the failure is reported, the
                    // same as every other error path in this class.
                    downloadInfo.downloadProgress = new DownloadProgress(() => { return 1; });
                    DownloadResult errorResult = new DownloadResult(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.LocalPath, @"资源不存在");
                    finished(GetJson(errorResult));
                    return;
                }

                if (resInforData.preview.Count == 0)
                {
                    downloadInfo.downloadProgress = new DownloadProgress(() => { return 1; });
                    DownloadResult errorResult = new DownloadResult(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.LocalPath, @"预览图不存在");
                    finished(GetJson(errorResult));
                    return;
                }

                var teckInfo = GetEnableTechInfor(resInforData, downloadInfo, downloadInfo.FileTag);              

                string lastupdateTime = resInforData.lifeCycle.lastUpdate;
                var cacheTime = GetLogoLastUpdateTime(downloadInfo.ResourceId);

                // Answers from the cache only when the caller did not ask to always download, the
                // server's lastUpdate equals the cached logo time, and the caller supplied
                // ExistFilePath. The result then carries that path with IsExistFile true, and
                // nothing is downloaded.
                if (!infoData.IsAlwaysDown && lastupdateTime == cacheTime && !string.IsNullOrEmpty(infoData.ExistFilePath))
                {
                    DownloadResult result = new DownloadResult(infoData.DownloadID, infoData.ResourceId, infoData.ExistFilePath, "");
                    result.IsExistFile = true;
                    finished(GetJson(result));
                    return;
                }
                infoData.ExistFilePath = "";

                string filepath = "";
 
                // Entries are checked one at a time in enumeration order, and the first entry
                // whose key contains the requested tag, "png" or "cover" wins. For example, with
                // entries cover then png240 and tag "png", the cover entry is chosen, because it
                // is reached first.
                foreach (var kvPair in resInforData.preview)
                {
                    if (kvPair.Key.Contains(strPreviewTag))
                    {
                        // Removing the ${ref-path} placeholder leaves a plain path for
                        // GetRealDownUrl.
                        filepath = kvPair.Value.Replace("${ref-path}", "");
                        break;
                    }
                    if (kvPair.Key.Contains("png"))
                    {
                        filepath = kvPair.Value.Replace("${ref-path}", "");
                        break;
                    }
                    if (kvPair.Key.Contains("cover"))
                    {
                        filepath = kvPair.Value.Replace("${ref-path}", "");
                        break;
                    }
                }
                if (filepath == "")
                {
                    // The check above guarantees that preview is non-empty, so First() has an
                    // entry to return.
                    filepath = resInforData.preview.First().Value.Replace("${ref-path}", "");
                }

                // GetRealDownUrl puts the path inside a query string, so a second "?" would break
                // it. For example, x/y.png?size=240 becomes x/y.png&size=240, which ends up as
                // path=/y.png&size=240.
                if (filepath.Contains("?size="))
                {
                    filepath = filepath.Replace("?size=", "&size=");
                }

                downloadInfo.IsExistFile = false;
                downloadInfo.LastUpdateTime = resInforData.lifeCycle.lastUpdate;
                downloadInfo.Url = GetRealDownUrl("", filepath);
                // The local path is plain concatenation with no separator added, so LocalFloder
                // must already end with one.
                downloadInfo.LocalPath = downloadInfo.LocalFloder + downloadInfo.FileName;

    
                StartCoroutine(DownLoadAssetFromCs(downloadInfo,finished));
            });
        }

        /// <summary>
        /// 根据资源Guid下载资源到本地
        /// </summary>
        public void DownloadResourceByGuid(string jsondata, string strFileTag, DownloadFinished finished)
        {
            // Path for the resource file itself. It follows the same steps as
            // DownloadPreviewByGuid, but the file is chosen from the tech-info entries, and its
            // size and MD5 are copied into the result.
            var infoData = GetObject<DownloadInfoData>(jsondata);
            if (string.IsNullOrEmpty(infoData.LocalFloder))
            {
                DownloadResult result = new DownloadResult(infoData.DownloadID, infoData.ResourceId, "", "保存目录不能为空");
                finished(GetJson(result));
                return;
            }

            DownloadInfo downloadInfo = new DownloadInfo(infoData.DownloadID, infoData.ResourceId, infoData.UserID, infoData.LocalFloder);
            downloadInfo.FileTag = strFileTag;

            NDRHttpClient.ResourceApi.Instance.GetResourceDetailInfo(infoData.ResourceId, (resInforData) =>
            {

                if (!resInforData.IsSuccess)
                {
                    downloadInfo.downloadProgress = new DownloadProgress(() => { return 1; });
                    // The API's own error text is passed on to the caller unchanged.
                    DownloadResult result = new DownloadResult(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.LocalPath, resInforData.ErrorMsg);
                    finished(GetJson(result));
                    return;
                }

                var teckInfo = GetEnableTechInfor(resInforData, downloadInfo, downloadInfo.FileTag);

                string lastupdateTime = resInforData.lifeCycle.lastUpdate;
                // The cached time is looked up by both resource id and file tag, so each tag of a
                // resource is cached separately.
                string cacheTime = GetLastUpdateTime(downloadInfo.ResourceId, downloadInfo.FileTag);
                string cachemd5 = GetFileCacheMd5(downloadInfo.ResourceId, downloadInfo.FileTag);

                // This is the same cache rule as in the preview path: no forced download, matching
                // lastUpdate, and a caller-supplied ExistFilePath.
                if (!infoData.IsAlwaysDown && lastupdateTime == cacheTime && !string.IsNullOrEmpty(infoData.ExistFilePath))
             
                {
                    DownloadResult result = new DownloadResult(infoData.DownloadID, infoData.ResourceId, infoData.ExistFilePath, "");
                    result.IsExistFile = true;
                    finished(GetJson(result));
                    return;
                }           

                downloadInfo.IsExistFile = false;
                downloadInfo.LastUpdateTime = resInforData.lifeCycle.lastUpdate;
                // No tech-info entry matches: there is no file to download, and the caller is told so.
                if (teckInfo == null)
                {
                    downloadInfo.downloadProgress = new DownloadProgress(() => { return 1; });
                    DownloadResult result = new DownloadResult(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.LocalPath, "文件不存在");
                    finished(GetJson(result));
                    return;
                }
                // Size and MD5 come from the selected tech-info entry. MD5 is copied only when the
                // entry has one.
                downloadInfo.FileSize = teckInfo.size.ToString();
                if (teckInfo.md5 != null)
                {
                    downloadInfo.MD5Code = teckInfo.md5.ToString();
                }

                // GetEnableFilePath tries the keys in the same order as GetEnableTechInfor, so the
                // address normally comes from the same entry as the size and MD5 above.
                string filepath = GetEnableFilePath(resInforData, downloadInfo, downloadInfo.FileTag);
                downloadInfo.Url = GetRealDownUrl("", filepath);
                downloadInfo.LocalPath = downloadInfo.LocalFloder + downloadInfo.FileName;
                StartCoroutine(DownLoadAssetFromCs(downloadInfo, finished));
            });
        }

        /// <summary>
        /// 通过url下载到本地路径
        /// </summary>
        public void DownloadByUrl(string id, string url, string localFloder, DownloadFinished finished = null)
        {
            // Downloads a caller-given address directly: there is no queue, no resource lookup and
            // no cache check. finished may be null, and then no result is reported.
            DownloadInfo downloadInfo = new DownloadInfo(id);
            downloadInfo.LocalFloder = localFloder;
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(localFloder))
            {
                // A missing address or folder is reported at once, and only if a callback was
                // supplied.
                downloadInfo.downloadProgress = new DownloadProgress(() => { return 1; });
                downloadInfo.Error = "文件不存在";
                if (finished != null)
                {
                    DownloadResult result = new DownloadResult(id, url, localFloder, downloadInfo.Error);
                    finished(GetJson(result));
                }
                return;
            }
            downloadInfo.Url = url;
            // FullName, not FileName, is joined to the folder here, with no separator added.
            downloadInfo.LocalPath = downloadInfo.LocalFloder + downloadInfo.FullName;
            downloadInfo.ResourceId = "";
            downloadInfo.Version = "";         
            StartCoroutine(DownLoadAssetFromCs(downloadInfo, finished));
        }

        /// <summary>
        /// 停止下载任务
        /// </summary>
        public void StopDownloadTask(string id)
        {
            // Delegates to the client. A DownLoadAssetFromCs coroutine waiting on the same id
            // reports a failure once the client shows Stop status.
            DownloadClinet.Instance.StopDownloadTask(id);
        }

        /// <summary>
        /// 获取下载速度
        /// </summary>
        public long GetDownloadSpeed(string id)
        {
            return DownloadClinet.Instance.GetDownloadSpeed(id);
        }

        /// <summary>
        /// 获取下载进度
        /// </summary>
        public float GetDownloadProgress(string id)
        {
            return DownloadClinet.Instance.GetDownloadProgress(id);
        }


        /// <summary>
        /// 通过Id下载文件到本地路径
        /// </summary>
        /// <param name="info">单条或多条Json数据</param>      
        public void DownloadPreviews(string info, DownloadListFinished finished = null)
        {
            // info must be a JSON array of DownloadInfo. Empty input or an empty list calls
            // finished with null. Otherwise every resource's details are fetched, a preview
            // address is assigned to each matching item, and everything is downloaded as one
            // batch.
            if (string.IsNullOrEmpty(info))
            {
                if (finished != null)
                {
                    finished(null);
                }
                return;
            }
            List<DownloadInfo> downloadInfos = GetObject<List<DownloadInfo>>(info);
            if (downloadInfos == null || downloadInfos.Count == 0)
            {
                if (finished != null)
                {
                    finished(null);
                }
                return;
            }

            // The parsed list is serialized back to JSON because GetResourceInfos takes a JSON
            // string and parses it itself.
            string strJson = GetJson(downloadInfos);
            GetResourceInfos(strJson, (resInfos) =>
            {
                for (int i = 0; i < resInfos.Count; i++)
                {
                    ResourceInfoData resData = resInfos[i];
                    string streamingUrl = "";
                    if (resData.preview.Count != 0)
                    {
                        foreach (KeyValuePair<string, string> kvPair in resData.preview)
                        {
                            // A preview whose key contains "240" is preferred; otherwise the first
                            // entry is used. The address is used exactly as stored, without going
                            // through GetRealDownUrl.
                            if (kvPair.Key.Contains("240"))
                            {
                                streamingUrl = kvPair.Value.Replace("${ref-path}", "");
                                break;
                            }
                        }
                        if (streamingUrl == "")
                        {
                            streamingUrl = resData.preview.First().Value.Replace("${ref-path}", "");
                        }
                        for (int j = 0; j < downloadInfos.Count; j++)
                        {
                            DownloadInfo downloadInfo = downloadInfos[j];
                            // Every input item with a matching ResourceId gets the address,
                            // including duplicates. Items of resources without previews keep an
                            // empty Url and are failed later in DownLoadAssetsFromCs.
                            if (downloadInfo.ResourceId == resData.ResourceID)
                            {
                                downloadInfo.Url = streamingUrl;
                                downloadInfo.LocalPath = downloadInfo.LocalFloder + downloadInfo.FileName;
                            }
                        }
                    }
                }
                StartCoroutine(DownLoadAssetsFromCs(downloadInfos, finished));
            });
        }


        /// <summary>
        /// 通过Id下载文件到本地路径
        /// </summary>
        /// <param name="info">单条或多条Json数据</param>      
        public void DownloadResources(string info, DownloadListFinished finished = null)
        {
            // Batch version of DownloadResources by id. It follows the same input rules as
            // DownloadPreviews, but takes addresses from the tech-info entries and sends them
            // through GetRealDownUrl.
            if (string.IsNullOrEmpty(info))
            {
                if (finished != null)
                {
                    finished(null);
                }
                return;
            }
            List<DownloadInfo> downloadInfos = GetObject<List<DownloadInfo>>(info);
            if (downloadInfos == null || downloadInfos.Count == 0)
            {
                if (finished != null)
                {
                    finished(null);
                }
                return;
            }

            string strJson = GetJson(downloadInfos);

            GetResourceInfos(strJson, (resInfos) =>
            {
                for (int i = 0; i < resInfos.Count; i++)
                {
                    ResourceInfoData resData = resInfos[i];
                    string streamingUrl = "";
                    if (resData.techInfoData.Count != 0)
                    {
                        foreach (var kvPair in resData.techInfoData)
                        {
                            // The first entry whose key contains "source" wins. Only the fallback
                            // to the first entry removes the ${ref-path} placeholder.
                            if (kvPair.Key.Contains("source"))
                            {
                               streamingUrl = kvPair.Value.location;
                               break;
                            }
                        }
                        if(streamingUrl == "")
                        {
                            streamingUrl = resData.techInfoData.First().Value.location.Replace("${ref-path}", "");
                        }
                          

                        for (int j = 0; j < downloadInfos.Count; j++)
                        {
                            DownloadInfo downloadInfo = downloadInfos[j];
                            if (downloadInfo.ResourceId == resData.ResourceID)
                            {
                                // A location is a path on the CS, as in DownloadResourceByGuid.
                                downloadInfo.Url = GetRealDownUrl("", streamingUrl);
                                downloadInfo.LocalPath = downloadInfo.LocalFloder + downloadInfo.FileName;
                            }
                        }
                    }
                }
                StartCoroutine(DownLoadAssetsFromCs(downloadInfos, finished));
            });
        }

        /// <summary>
        /// 停止所有下载任务
        /// </summary>
        public void StopAllDownload()
        {
            // Sets the stop flag, which nothing in this class clears, and stops every task in the
            // client. Coroutines already waiting then report failure when their status turns to
            // Stop.
            if (!bStopAllDownload)
            {
                bStopAllDownload = true;
            }
            DownloadClinet.Instance.StopAllDownload();
        }

        string GetLastUpdateTime(string resourceId, string fileTag = "", string filesize="", string md5code="")
        {
            // Thin wrappers over FileCacheMgr. The optional arguments default to empty strings.
            return FileCacheMgr.Instance.GetLastTimeByResourceId(resourceId, fileTag, filesize, md5code);
        }

        string GetFileCacheMd5(string resourceId, string fileTag = "", string filesize = "", string md5code = "")
        {
            return FileCacheMgr.Instance.GetMD5ByResourceId(resourceId, fileTag, filesize, md5code);
        }

        string GetLogoLastUpdateTime(string resourceId)
        {
            return FileCacheMgr.Instance.GetLogoLastTimeResourceId(resourceId);
        }

        /// <summary>
        /// 根据单个资源地址下载
        /// </summary>
        IEnumerator DownLoadAssetFromCs(DownloadInfo downloadInfo, DownloadFinished finished = null)
        {
            // Reuses a client task that already exists for this id unless that task is stopped. A
            // running or finished task keeps the client's local path; a stopped task, or no task
            // at all, is added again with this Url and LocalPath.
            string id = downloadInfo.Id;
            var strData = DownloadClinet.Instance.GetDownloadData(id);
            if (!string.IsNullOrEmpty(strData))
            {
                if (DownloadClinet.Instance.GetDownloadStatus(id) != DownloadStatus.Stop.ToString())
                {
                    downloadInfo.LocalPath = DownloadClinet.Instance.GetLocalPath(id);
                }
                else
                {
                    DownloadClinet.Instance.AddDownloadTask(id, downloadInfo.Url, downloadInfo.LocalPath);
                }
            }
            else
            {
                DownloadClinet.Instance.AddDownloadTask(id, downloadInfo.Url, downloadInfo.LocalPath);
            }
          
            // The progress delegate reads live progress from the client each time it is called,
            // until it is replaced with a fixed 1 on failure.
            downloadInfo.downloadProgress = new DownloadProgress(() =>                 
            {
                return GetDownloadProgress(id);
            });
 
            // The client reports status as enum name strings. This loop checks once per frame
            // until the status is neither Waiting nor Downloading.
            while (DownloadClinet.Instance.GetDownloadStatus(id) == DownloadStatus.Waiting.ToString()
                   || DownloadClinet.Instance.GetDownloadStatus(id) == DownloadStatus.Downloading.ToString())
            {
                yield return null;
            }

            string status = DownloadClinet.Instance.GetDownloadStatus(id);
            // Both Failded and Stop count as failure. Any other final status, including one the
            // client does not know, is treated as success.
            if (status == DownloadStatus.Failded.ToString() || status == DownloadStatus.Stop.ToString())
            {
                downloadInfo.Error = "下载失败";
                downloadInfo.downloadProgress = new DownloadProgress(() => { return 1; });
            }
            else
            {
                var strTempData = DownloadClinet.Instance.GetDownloadData(id);
                var downloadData = GetObject<DownloadClient.DownloadData>(strTempData);
                if (downloadData != null)
                {
                    downloadInfo.Id = id;
                }
            }

            if (finished != null)
            {
                DownloadResult result = new DownloadResult(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.LocalPath, downloadInfo.Error); 
                result.FileTag = downloadInfo.FileTag;
                result.FileMD5 = downloadInfo.MD5Code;
                result.Platform = downloadInfo.PlatForm;
                result.FileSize = downloadInfo.FileSize;
                result.LastUpdateTime = downloadInfo.LastUpdateTime;
                result.IsExistFile = downloadInfo.IsExistFile;

                // On error the path is cleared, so callers never receive a local path for a failed
                // file.
                if (!string.IsNullOrEmpty(downloadInfo.Error))
                {
                    result.LocalPath = "";
                }

                finished(GetJson(result));
            }
        }

        /// <summary>
        /// 多个资源下载
        /// </summary>
        /// <param name="downloadInfos">下载信息</param>
        /// <param name="finished">下载完成回调</param>

        IEnumerator DownLoadAssetsFromCs(List<DownloadInfo> downloadInfos, DownloadListFinished finished = null)
        {
            // The first pass fails every item without an address, setting its error and fixing its
            // progress at 1.
            foreach (DownloadInfo download in downloadInfos)
            {
                if (string.IsNullOrEmpty(download.Url))
                {
                    download.Error = "资源不存在";
                    download.downloadProgress = new DownloadProgress(() => { return 1; });
                }
            }

            foreach (DownloadInfo downloadInfo in downloadInfos)
            {
                // Items already at full progress are not handed to the client.
                if (downloadInfo.DownProgress >= 1)
                {
                    continue;
                }
                string id = downloadInfo.Id;
                var strData = DownloadClinet.Instance.GetDownloadData(id);
                if (!string.IsNullOrEmpty(strData))
                {
                    // A live task is adopted only if its stored data parses as a DownloadResult.
                    // In that case the item takes that DownloadID and the client's local path and
                    // is not added again. Otherwise the task is added anew.
                    if (DownloadClinet.Instance.GetDownloadStatus(id) != DownloadStatus.Stop.ToString())
                    {
                        var existResult = GetObject<DownloadResult>(strData);
                        if (existResult != null)
                        {
                            downloadInfo.Id = existResult.DownloadID;
                            downloadInfo.LocalPath = DownloadClinet.Instance.GetLocalPath(id);
                            continue;
                        }
                        DownloadClinet.Instance.AddDownloadTask(id, downloadInfo.Url, downloadInfo.LocalPath);
                        continue;
                    }
                    else
                    {
                        DownloadClinet.Instance.AddDownloadTask(id, downloadInfo.Url, downloadInfo.LocalPath);
                        continue;
                    }
                }
                DownloadClinet.Instance.AddDownloadTask(id, downloadInfo.Url, downloadInfo.LocalPath);
            }

            // Waits until no item is Waiting or Downloading before any result is built.
            yield return StartCoroutine(WaitDownloadFinish(downloadInfos));

            List<DownloadResult> downloadResults = new List<DownloadResult>();

            // One result per input item, in input order, including failed items with their Error
            // text.
            foreach (DownloadInfo downloadInfo in downloadInfos)
            {
                DownloadResult result = new DownloadResult(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.LocalPath, downloadInfo.Error);
                downloadResults.Add(result);
            }

            if (finished != null)
            {
                finished(GetJson(downloadResults));
            }
        }

        /// <summary>
        /// Polls all items once per frame and always runs at least one pass, with one yield, even
        /// when everything is already done. Items with an Error are skipped and count as finished.
        /// Failed or Stop items get an error and progress 1. For example, if A is downloading and B
        /// has failed, the first pass marks B and keeps looping because of A; the loop ends after
        /// the first pass in which A is no longer Waiting or Downloading.
        /// </summary>
        IEnumerator WaitDownloadFinish(List<DownloadInfo> downloadInfos)
        {
             bool isFinish = true;
             
            do
            {
                isFinish = true;

                foreach (DownloadInfo downloadInfo in downloadInfos)
                {
                    if (!string.IsNullOrEmpty(downloadInfo.Error))
                    {
                        continue;
                    }
                    string id = downloadInfo.Id;
                    if (DownloadClinet.Instance.GetDownloadStatus(id) == DownloadStatus.Waiting.ToString() 
                        || DownloadClinet.Instance.GetDownloadStatus(id) == DownloadStatus.Downloading.ToString())
                    {
                        isFinish = false;
                    }
                    string status = DownloadClinet.Instance.GetDownloadStatus(id);
      
                    if (status == DownloadStatus.Failded.ToString() || status == DownloadStatus.Stop.ToString())
                    {
                        downloadInfo.Error = "下载失败";
                        downloadInfo.downloadProgress = new DownloadProgress(() => { return 1; });
                        continue;
                    }
                    string strTempData = DownloadClinet.Instance.GetDownloadData(id);
                    DownloadClient.DownloadData downloadData = GetObject<DownloadClient.DownloadData>(strTempData);
                    if (downloadData != null)
                    {
                        downloadInfo.Id = downloadData.Id;
                    }
                }
                yield return null;
            } while (!isFinish);
            
        }


        /// <summary>
        /// 获取资源详情
        /// </summary>
        void GetResourceInfos(string strJson, GetResourceDetailsFinished finished = null)
        {
            // Fires one detail request per item and collects the replies in arrival order, not
            // input order. finished runs when the number of replies equals the number of items, so
            // callers match replies by ResourceID. With zero items no request is made and finished
            // is never called, which both callers rule out beforehand. With one or more items,
            // finished must not be null.
            if (string.IsNullOrEmpty(strJson))
            {
                if (finished != null)
                {
                    finished(null);
                }
                return;
            }
            List<DownloadInfo> downloadInfos = GetObject<List<DownloadInfo>>(strJson);
            List<ResourceInfoData> infos = new List<ResourceInfoData>();
            for (int i = 0; i < downloadInfos.Count; i++)
            {
                NDRHttpClient.ResourceApi.Instance.GetResourceDetailInfo(downloadInfos[i].ResourceId, (resData) =>
                {
                    infos.Add(resData);
                    if (infos.Count == downloadInfos.Count)
                    {                  
                        finished(infos);
                    }
                });
            }
        }

        private static string GetRealDownUrl(string strSession, string location)
        {
            // Drops everything up to and including the first "/" of location. For example,
            // a/b/c.zip becomes CsHost + "/v0.1/realUrl?path=/b/c.zip". With no "/" at all,
            // IndexOf returns -1 and the whole string is kept.
            return CsHost + "/v0.1/realUrl?path=/" + location.Substring(location.IndexOf("/") + 1);
        }
        /// <summary>
        /// 获取文件名
        /// </summary>
        string GetFileName(string localPath)
        {
            // Returns only the name part of the path, or an empty string when FileInfo rejects the
            // path.
            try
            {
                FileInfo fileInfo = new FileInfo(localPath);
                return fileInfo.Name;
            }
            catch (Exception e)
            {              
                return "";
            }
        }
        /// <summary>
        /// json序列化
        /// </summary>
        string GetJson(object o)
        {
            // Newtonsoft serialization with default settings, used for every callback payload.
            return JsonConvert.SerializeObject(o);
        }

        T GetObject<T>(string v) where T:class
        {
            // Newtonsoft deserialization with default settings. Malformed JSON throws instead of
            // returning null.
            return JsonConvert.DeserializeObject<T>(v);
        }

        static bool IsGuid(string str)
        {
            // Accepts 8-4-4-4-12 groups of hex digits in either case. Null or empty input is
            // false.
            if (string.IsNullOrEmpty(str)) return false;
            return Regex.Match(str, @"^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$", RegexOptions.IgnoreCase).Success;
        }

        bool IsLocationEnable(string location)
        {
            // Rejects empty locations, locations containing /ndr/resource/temp, and those where
            // ".pkg" starts within the last five characters. For example, f.pkg fails but
            // f.pkg.zip passes. Because LastIndexOf returns -1 when ".pkg" is absent, any location
            // shorter than five characters also fails: -1 < -1 is false.
            return !string.IsNullOrEmpty(location) && location.LastIndexOf(".pkg") < location.Length - 5 && location.IndexOf("/ndr/resource/temp") < 0;
        }

        /// <summary>
        /// Returns the requested tag's location if it passes IsLocationEnable. Otherwise it tries
        /// keys in platform order: for ANDROID, href (only if it names an .mp3), then android, then
        /// source; for every other platform, source, href, pc, pc_LOD0, then config. If nothing
        /// qualifies, it returns an empty string.
        /// </summary>
        string GetEnableFilePath(ResourceInfoData resInforData, DownloadInfo downloadInfo, string strFileTag)
        {
            string filepath = "";
            if (resInforData.techInfoData.TryGetValue(strFileTag, out TechInfoItem techInfo))
            {
                filepath = IsLocationEnable(techInfo.location) ? techInfo.location : "";
            }
            if (string.IsNullOrEmpty(filepath))
            {
                TechInfoItem info;
                if (ResPlatform.ANDROID.ToString() == downloadInfo.PlatForm)
                {
                    info = resInforData.GetTeckInfoItemByKey("href");
                    if (info != null && IsLocationEnable(info.location) && info.location.ToLower().Contains(".mp3"))
                    {
                        return info.location;
                    }

                    info = resInforData.GetTeckInfoItemByKey("android");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info.location;
                    }
                    info = resInforData.GetTeckInfoItemByKey("source");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info.location;
                    }
                }
                else
                {
                    info = resInforData.GetTeckInfoItemByKey("source");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info.location;
                    }

                    info = resInforData.GetTeckInfoItemByKey("href");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info.location;
                    }
                    info = resInforData.GetTeckInfoItemByKey("pc");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info.location;
                    }
                    info = resInforData.GetTeckInfoItemByKey("pc_LOD0");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info.location;
                    }
                    info = resInforData.GetTeckInfoItemByKey("config");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info.location;
                    }
                }                
            }
            return filepath;
        }

        /// <summary>
        /// Uses the same order as GetEnableFilePath, but returns the entry itself. When no fallback
        /// qualifies, it returns the tag's own entry even if that entry's location was rejected, or
        /// null when the tag has no entry. DownloadResourceByGuid treats null as "no file".
        /// </summary>
        TechInfoItem GetEnableTechInfor(ResourceInfoData resInforData, DownloadInfo downloadInfo, string strFileTag)
        {
            string filepath = "";
            var dictTeck = resInforData.techInfoData;
            TechInfoItem techInfo = null;
            if (dictTeck.TryGetValue(strFileTag, out techInfo))
            {
                filepath = IsLocationEnable(techInfo.location) ? techInfo.location : "";
            }
            if (string.IsNullOrEmpty(filepath))
            {
                TechInfoItem info;
                if (ResPlatform.ANDROID.ToString() == downloadInfo.PlatForm)
                {
                    info = resInforData.GetTeckInfoItemByKey("href");
                    if (info != null && IsLocationEnable(info.location) && info.location.ToLower().Contains(".mp3"))
                    {
                        return info;
                    }

                    info = resInforData.GetTeckInfoItemByKey("android");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info;
                    }
                    info = resInforData.GetTeckInfoItemByKey("source");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info;
                    }
                }
                else
                {
                    info = resInforData.GetTeckInfoItemByKey("source");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info;
                    }

                    info = resInforData.GetTeckInfoItemByKey("href");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info;
                    }
                    info = resInforData.GetTeckInfoItemByKey("pc");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info;
                    }
                    info = resInforData.GetTeckInfoItemByKey("pc_LOD0");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info;
                    }
                    info = resInforData.GetTeckInfoItemByKey("config");
                    if (info != null && IsLocationEnable(info.location))
                    {
                        return info;
                    }
                }
            }
            return  techInfo;
        }

        string HttpError(HTTPRequest request)
        {
            // An empty string means success; GetHostWww treats anything else as failure. A missing
            // response yields the exception message, or a generic service error, plus the address.
            // A non-success response yields the status code, message and address.
            string error = string.Empty;
            if (request.Response == null)
            {
                if (request.Exception != null)
                {
                    error = request.Exception.Message + ", url:" + request.CurrentUri;
                }
                else
                {
                    error = "service error, url:" + request.CurrentUri;
                }
            }
            else if (!request.Response.IsSuccess)
            {
                error = "error code :" + request.Response.StatusCode + ", message : " + request.Response.Message + ", url:" + request.CurrentUri;
            }
            return error;
        }

    }
}
