using System;
using System.Collections.Generic;

namespace ResTransfer.Upload
{
    /// <summary>
    /// An upload job of UploadMgr, passed as JSON: the caller gives ResourceId (for UpdateFiles), UserID, Coverage,
    /// an optional cover (CoverData.LocalPath) and the Files (LocalPath, FileType: a ResFileType name, PlatForm);
    /// the job comes back with UploadStatus (an UploadStatus name) or ErrorMsg, the session used and, on each file,
    /// what the content server answered.
    /// </summary>
    public class UploadFilesData
    {
        public string ResourceId;
        public string UserID;
        public string Coverage;
        public string UploadStatus;
        public string ErrorMsg;
        public string SessionId;
        public string DistPath;
        public string UploadHost;
        public UploadFileResult CoverData;
        public List<UploadFileItem> Files = new List<UploadFileItem>();
    }

    /// <summary>One file of an upload job: its kind and platform decide its folder (ResTransferCompontent.GetFileTag).</summary>
    public class UploadFileItem : UploadFileResult
    {
        public string FileType;
        public string PlatForm;
    }

    /// <summary>One file going to the content server: where it goes, with which session, and what came back.</summary>
    public class UploadInfo
    {
        public UploadInfo()
        {
        }

        /// <summary>An empty uploadId gets a new one.</summary>
        public UploadInfo(string uploadId, string resourceId, string localPath, string sessionId, string distPath, string uploadHost, int scope)
        {
            UploadId = string.IsNullOrEmpty(uploadId) ? Guid.NewGuid().ToString() : uploadId;
            ResourceId = resourceId;
            LocalPath = localPath;
            SessionId = sessionId;
            DistPath = distPath;
            UploadHost = uploadHost;
            Scope = scope;
        }

        public string UploadId;
        public string ResourceId;
        public string LocalPath;
        public string SessionId;
        public string DistPath;
        public string UploadHost;
        public int Scope;
        /// <summary>Sent as the upload address's rename parameter.</summary>
        public bool IsRename;
        public UploadErrorCode ErrorCode = UploadErrorCode.None;
        public string ErrorMsg;
        public string DentryId;
        public string FileServerPath;
        public string FileExt;
        public string FileCreateTime;
        public long FileSize;
        public string FileMD5;
        public string FileMime;
    }

    /// <summary>A queued job of UploadMgr: its JSON (kept under the name the download queue uses) and its callback.</summary>
    public class UploadWork
    {
        public string downloadData;
        public UploadFilesFinish finished;

        public UploadWork(string data, UploadFilesFinish callback)
        {
            downloadData = data;
            finished = callback;
        }
    }
}
