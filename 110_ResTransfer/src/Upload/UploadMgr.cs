/*
 * Upload manager that takes JSON job descriptions, asks the resource API for an upload session,
 * sends each job's cover image and files through UploadClient, and reports the updated job back as
 * JSON. AddUploadWork queues jobs, and the ExeUpload coroutine starts them, at most MaxUpload at a
 * time. CurUpload counts running jobs and drops in each job's completion callback. Each job
 * requests a session, then uploads the cover, then the files, and each file upload is a coroutine
 * that polls UploadClient status every frame. StopAllUploadTask sets a flag that makes queued and
 * newly added jobs fail instead of starting.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using ResTransfer.HttpClient.NDRHttpClient; // ResourceApi (QUANONEXHttpClient is the same namespace under its other name)
using Newtonsoft.Json;


namespace ResTransfer.Upload
{
    public class UploadMgr : MonoBehaviour
    {
        /// <summary>
        /// Cap on jobs running at once. ExeUpload starts a queued job only while CurUpload is below
        /// this value.
        /// </summary>
        public int MaxUpload = 3;

        private static UploadMgr instance;
        /// <summary>
        /// The first access creates a persistent GameObject with this component and starts the
        /// queue coroutine, so queued work runs only after Instance has been read.
        /// </summary>
        public static UploadMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("UploadMgr").AddComponent<UploadMgr>();
                    DontDestroyOnLoad(instance.gameObject);
                    instance.StartCoroutine(instance.ExeUpload());
                }
                return instance;
            }
        }
        public int CurUpload;
        public int UploadTaskCount;
        private List<UploadWork> listWaitUpload = new List<UploadWork>();//等待上传的队列
        public bool bStopAllUpload = false;//是否已经将资源停止上传

        /// <summary>
        /// Checks once per frame and takes at most one job per frame from the head of the queue, so
        /// jobs start in the order they were added.
        /// </summary>
        IEnumerator ExeUpload()
        {
            while (true)
            {
                if (CurUpload < MaxUpload && listWaitUpload.Count > 0)
                {
                    var data = listWaitUpload[0];
                    listWaitUpload.RemoveAt(0);

                    // After a stop request, each queued job is answered at once as failed with a
                    // stop message instead of being uploaded.
                    if (bStopAllUpload)
                    {
                        var o = GetObject<UploadFilesData>(data.downloadData);
                        o.UploadStatus = UploadStatus.Failded.ToString();
                        o.ErrorMsg = "停止上传";
                        data.finished(UploadMgr.Instance.GetJson(o));
                    }
                    else
                    {

                        // Each started job is preceded by a short pause.
                        yield return new WaitForSeconds(0.1f);
                        CreateFiles(data.downloadData, (result) =>
                        {
                            CurUpload--;
                            data.finished(result);
                        });
                        // The running count goes up after CreateFiles returns, and the callback
                        // lowers it when the job reports its result.
                        CurUpload++;
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// UploadClient's Update is called once per frame from here.
        /// </summary>
        private void Update()
        {
            UploadClient.Instance.Update();
        }
        /// <summary>
        /// When stopped, the job fails at once through its callback instead of being queued.
        /// Otherwise it waits for ExeUpload.
        /// </summary>
        public void AddUploadWork(string jsondata ,UploadFilesFinish finished)
        {
            if(bStopAllUpload)
            {
                var o = GetObject<UploadFilesData>(jsondata);
                o.UploadStatus = UploadStatus.Failded.ToString();
                o.ErrorMsg = "停止上传";
                finished(GetJson(o));
            }
            else
            {
                var work = new UploadWork(jsondata, finished);
                listWaitUpload.Add(work);
            }
        }
        /// <summary>
        /// Starts a new upload. It needs a coverage value, requests a session for the resource,
        /// copies the returned id, session, destination path and host into the job, and then
        /// uploads the cover and files.
        /// </summary>
        public void CreateFiles(string fileJson, UploadFilesFinish finished = null)
        {
            // A JSON null deserializes to null. An empty job is then used, and it fails the
            // coverage check below.
            UploadFilesData data = GetObject<UploadFilesData>(fileJson) ?? new UploadFilesData();
            if (string.IsNullOrEmpty(data.Coverage))
            {
                if (finished != null)
                {
                    data.UploadStatus = UploadStatus.Failded.ToString();
                    data.ErrorMsg = "覆盖范围参数缺失";
                    finished(GetJson(data));
                }
                // With no callback, a missing coverage ends the job silently.
                return;
            }
            var api = ResourceApi.Instance;
            api.SendUploadRequest(data.ResourceId, data.UserID, data.Coverage, reponse =>
            {
                // Either an error message or an empty session id counts as failure. The API's
                // message, when present, replaces the generic one.
                if (!string.IsNullOrEmpty(reponse.errorMsg) || string.IsNullOrEmpty(reponse.session_id))
                {
                    if (finished != null)
                    {
                        data.UploadStatus = UploadStatus.Failded.ToString();
                        data.ErrorMsg = "上传错误，获取session失败";
                        if (!string.IsNullOrEmpty(reponse.errorMsg))
                        {
                            data.ErrorMsg = reponse.errorMsg;
                            Debug.LogError(data.ErrorMsg);
                        }
                        finished(GetJson(data));
                    }
                    return;
                }
                var result = (UploadResponceBody)reponse;
                data.UploadStatus = UploadStatus.Uploading.ToString();
                data.ResourceId = result.uuid;
                data.SessionId = result.session_id;
                data.DistPath = result.dist_path;
                data.UploadHost = result.access_url;
                PreUploadToCs(data, finished);
            });
        }

        /// <summary>
        /// Updates an existing resource. It needs a resource id and requests a session the same
        /// way. It uploads only when there is a cover path or at least one file; otherwise it
        /// reports success with just the new session data.
        /// </summary>
        public void UpdateFiles(string fileJson, UploadFilesFinish finished = null)
        {
            UploadFilesData data = GetObject<UploadFilesData>(fileJson) ?? new UploadFilesData();
            if (string.IsNullOrEmpty(data.ResourceId))
            {
                if (finished != null)
                {
                    data.UploadStatus = UploadStatus.Failded.ToString();
                    data.ErrorMsg = "参数缺失";
                    finished(GetJson(data));
                }
                return;
            }
            var api = ResourceApi.Instance;
            api.SendUploadRequest(data.ResourceId, data.UserID, data.Coverage, reponse =>
            {
                if (!string.IsNullOrEmpty(reponse.errorMsg) || string.IsNullOrEmpty(reponse.session_id))
                {
                    if (finished != null)
                    {
                        data.UploadStatus = UploadStatus.Failded.ToString();
                        data.ErrorMsg = "上传错误，获取session失败";
                        if (!string.IsNullOrEmpty(reponse.errorMsg))
                        {
                            data.ErrorMsg = reponse.errorMsg;
                            Debug.LogError(data.ErrorMsg);
                        }
                        finished(GetJson(data));
                    }
                    return;
                }

                data.UploadStatus = UploadStatus.Uploading.ToString();
                data.ResourceId = reponse.uuid;
                data.SessionId = reponse.session_id;
                data.DistPath = reponse.dist_path;
                data.UploadHost = reponse.access_url;

                if ((data.CoverData != null && !string.IsNullOrEmpty(data.CoverData.LocalPath)) ||  (data.Files != null && data.Files.Count > 0))
                {
                    PreUploadToCs(data, finished);
                }
                else
                {
                    if (finished != null)
                    {
                        data.UploadStatus = UploadStatus.Success.ToString();
                        finished(GetJson(data));
                    }
                }
            });

        }
        public void StopUploadTask(string id)
        {
            UploadClient.Instance.StopUploadTask(id);
        }
        /// <summary>
        /// Nothing in this class clears the flag, so every later job fails without uploading.
        /// </summary>
        public void StopAllUploadTask()
        {
            bStopAllUpload = true;
            UploadClient.Instance.StopAllUploadTask();
        }


        /// <summary>
        /// Validates one file upload. A missing local path, resource id, session id or destination
        /// path replaces info with a fresh object marked ParamInvalid, and a missing file is marked
        /// FileNotExist. With a callback, either case is reported and the upload is not sent.
        /// </summary>
        void Upload(UploadInfo info, UploadFinished finished = null)
        {
            if (info == null || string.IsNullOrEmpty(info.LocalPath) || string.IsNullOrEmpty(info.ResourceId)
                || string.IsNullOrEmpty(info.SessionId) || string.IsNullOrEmpty(info.DistPath))
            {
                info = new UploadInfo();
                info.ErrorCode = UploadErrorCode.ParamInvalid;
                info.ErrorMsg = "上传参数不全";
                if (finished != null)
                {
                    finished(info);
                    return;
                }
            }
            if (!File.Exists(info.LocalPath))
            {
                info.ErrorCode = UploadErrorCode.FileNotExist;
                info.ErrorMsg = "文件不存在";
                if (finished != null)
                {
                    finished(info);
                    return;
                }
            }
            SendUploadBody(info, finished);
        }

        private void SendUploadBody(UploadInfo info, UploadFinished finished = null)
        {
            StartCoroutine(UploadToCs(info, finished));
        }

        /// <summary>
        /// Registers the task with UploadClient, waits frame by frame while its status is Waiting
        /// or Uploading, and reads the results once it leaves those states.
        /// </summary>
        IEnumerator UploadToCs(UploadInfo info, UploadFinished finished = null)
        {
            // The upload URL is the host plus session and rename query values. For example, host
            // h, session s and IsRename false give h?session=s&rename=False.
            var uri = string.Format("{0}?session={1}&rename={2}", info.UploadHost, info.SessionId,info.IsRename);
            UploadClient.Instance.AddUploadTask(info.UploadId, uri, info.LocalPath, info.DistPath, info.Scope, info.SessionId);
            while (UploadClient.Instance.GetStatus(info.UploadId) == UploadStatus.Waiting.ToString() || UploadClient.Instance.GetStatus(info.UploadId) == UploadStatus.Uploading.ToString())
            {
                yield return null;
            }
            info.DentryId = UploadClient.Instance.GetDentryId(info.UploadId);
            // A Failed status is copied into info as Error with UploadClient's message. Any other
            // final status leaves ErrorCode as it was.
            if (UploadClient.Instance.GetStatus(info.UploadId) == UploadStatus.Failded.ToString())
            {
                info.ErrorCode = UploadErrorCode.Error;
                info.ErrorMsg = UploadClient.Instance.GetErrorMsg(info.UploadId);
            }
            if(finished != null)
            {
                // File details are read back only when there is a callback to receive them.
                info.FileServerPath = UploadClient.Instance.GetFileServerPath(info.UploadId);
                info.FileExt = UploadClient.Instance.GetFileExt(info.UploadId);
                info.FileCreateTime = UploadClient.Instance.GetFileCreateTime(info.UploadId);
                info.FileSize = UploadClient.Instance.GetFileSize(info.UploadId);
                info.FileMD5 = UploadClient.Instance.GetFileMD5(info.UploadId);
                info.FileMime = UploadClient.Instance.GetFileMime(info.UploadId);
                finished(info);
            }
        }
        /// <summary>
        /// Needs a session id. When a cover path exists, the cover is uploaded first, and the files
        /// follow only if the cover gave a dentry id and no error.
        /// </summary>
        private void PreUploadToCs(UploadFilesData data, UploadFilesFinish finished)
        {
            // A no-op callback lets the rest of the chain call finished without null checks.
            if (finished == null)
                finished = delegate { };
            if (string.IsNullOrEmpty(data.SessionId))
            {
                data.UploadStatus = UploadStatus.Failded.ToString();
                data.ErrorMsg = "上传错误，获取session失败";
                finished(GetJson(data));
                return;
            }
            if (data.CoverData != null && !string.IsNullOrEmpty(data.CoverData.LocalPath))
            {
                UploadCoverToCs(data, (o) =>
                {
                    var coverResult = GetObject<UploadFilesData>(o);
                    // The cover result is parsed again from JSON. A failed status, an error
                    // message or a missing dentry id ends the job with that result.
                    if (coverResult.UploadStatus == UploadStatus.Failded.ToString()
                        || !string.IsNullOrEmpty(coverResult.ErrorMsg)
                        || coverResult.CoverData == null
                        || string.IsNullOrEmpty(coverResult.CoverData.DentryId))
                    {
                        finished(o);
                        return;
                    }
                    // With a cover but no files, the cover result is marked Success and reported.
                    if (data.Files.Count == 0)
                    {
                        var successData = GetObject<UploadFilesData>(o);
                        successData.UploadStatus = UploadStatus.Success.ToString();
                        o = GetJson(successData);
                        finished(o);
                        return;
                    }
                    data.CoverData.DentryId = coverResult.CoverData.DentryId;
                    UploadFilesToCs(data, finished);
                });
            }
            else
            {
                UploadFilesToCs(data, finished);
            }
        }

        private void UploadCoverToCs(UploadFilesData data, UploadFilesFinish finished)
        {
            var localPath = data.CoverData.LocalPath;
            // Cover images always go to the preview folder under the destination path.
            var location = GetLocation(data.DistPath, "preview", "", localPath);
            var info = new UploadInfo(data.CoverData.UploadId, data.ResourceId, localPath, data.SessionId, location, data.UploadHost, 1);
            // The cover entry is replaced by a fresh result holding only the upload id and local
            // path, so result fields from the incoming JSON are dropped before new ones are filled
            // in.
            data.CoverData = new UploadFileResult();
            data.CoverData.UploadId = info.UploadId;
            data.CoverData.LocalPath = localPath;
            Upload(info, (o) =>
            {
                if (o == null || o.ErrorCode != UploadErrorCode.None)
                {
                    data.UploadStatus = UploadStatus.Failded.ToString();
                    data.ErrorMsg = "上传预览图错误，Path:" + data.CoverData.LocalPath + ", ResourceId :" + data.ResourceId + ", session:" + data.SessionId + ", error:" + (o == null ? "" : o.ErrorMsg);
                    finished(GetJson(data));
                    return;
                }
                data.CoverData.DentryId = o.DentryId;
                data.CoverData.FileServerPath = o.FileServerPath;
                data.CoverData.FileMD5 = o.FileMD5;
                data.CoverData.FileSize = o.FileSize;
                data.CoverData.FileCreateTime = o.FileCreateTime;
                data.CoverData.FileExt = o.FileExt;
                data.CoverData.FileMime = o.FileMime;
                finished(GetJson(data));
            });
        }
        /// <summary>
        /// Builds an UploadInfo for each file and then starts all the uploads at once. Each
        /// callback counts completions and errors.
        /// </summary>
        private void UploadFilesToCs(UploadFilesData data, UploadFilesFinish finished)
        {
            List<UploadInfo> list = new List<UploadInfo>();
            var filesCount = data.Files.Count;
            if (filesCount == 0)
            {
                data.UploadStatus = UploadStatus.Success.ToString();
                finished(GetJson(data));
                return;
            }
            for (int i = 0; i < filesCount; i++)
            {
                var item = data.Files[i];
                var location = GetLocation(data.DistPath, item.FileType, item.PlatForm, item.LocalPath);
                var info = new UploadInfo(item.UploadId, data.ResourceId, item.LocalPath, data.SessionId, location, data.UploadHost, 1);
                // The id from the built info is written back to the file entry, so its progress
                // can be looked up by that id.
                item.UploadId = info.UploadId;
                list.Add(info);
            }
            int index = 0;
            int nErrorCount = 0;
            foreach (var item in list)
            {
                Upload(item, (o) =>
                {
                    index++;
                    if (o == null || o.ErrorCode != UploadErrorCode.None)
                    {
                        data.UploadStatus = UploadStatus.Failded.ToString();
                        data.ErrorMsg = "上传错误，Path:" + item.LocalPath + ", ResourceId :" + data.ResourceId + ", session:" + data.SessionId + ", error:" + (o == null ? "" : o.ErrorMsg);
                        nErrorCount++;
                        // Only the first failure calls finished, so a job reports failure once
                        // even if several files fail. Later successes never report Success,
                        // because the error count is non-zero.
                        if (nErrorCount == 1)
                            finished(this.GetJson(data));
                        return;
                    }
                    // Results are matched by local path, so entries that share a path all receive
                    // the same result.
                    foreach (var v in data.Files)
                    {
                        if (v.LocalPath == item.LocalPath)
                        {
                            v.DentryId = o.DentryId;
                            v.FileMD5 = o.FileMD5;
                            v.FileSize = o.FileSize;
                            v.FileCreateTime = o.FileCreateTime;
                            v.FileExt = o.FileExt;
                            v.FileServerPath = o.FileServerPath;
                            v.FileMime = o.FileMime;
                        }
                    }
                    // Success is reported once, when the last callback arrives and no file failed.
                    if (index == filesCount && nErrorCount == 0)
                    {
                        data.UploadStatus = UploadStatus.Success.ToString();
                        finished(GetJson(data));
                    }
                });
            }
        }


        /// <summary>
        /// Builds the remote path as destination/tag/file name. For example, "/res/", type preview
        /// and "/tmp/a.png" give "/res/preview/a.png". Other types take their tag from
        /// ResTransferCompontent by type and platform.
        /// </summary>
        private string GetLocation(string distPath, string filetype, string platform, string localPath)
        {
            FileInfo info = new FileInfo(localPath);
            var tag = "";
            if(filetype == "preview")
            {
                tag = filetype;
            }
            else
            {
                tag = ResTransferCompontent.Instance.GetFileTag(filetype , platform);
            }
            return distPath.TrimEnd('/') + "/" + tag + "/" + info.Name;
        }

        private string GetJson(object o)
        {
            return JsonConvert.SerializeObject(o);
        }
        private T GetObject<T>(string v)
            where T : class
        {
            return JsonConvert.DeserializeObject<T>(v);
        }

        /// <summary>
        /// Progress comes straight from UploadClient for the upload id written back into the job
        /// entries.
        /// </summary>
        public float GetProgressById(string id)
        {
            return UploadClient.Instance.GetUploadProgress(id);
        }

        /// <summary>
        /// True only for the 8-4-4-4-12 hex pattern, with letters in either case and nothing before
        /// or after it.
        /// </summary>
        bool IsGuid(string str)
        {
            var r = new Regex("^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$", RegexOptions.IgnoreCase);
            return r.Match(str).Success;
        }

    }



}
