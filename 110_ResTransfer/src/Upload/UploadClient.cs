using System;
using System.Collections.Generic;
using ResTransfer.Common.HttpClient;
using HTTPClient.Module;
using TaskStatus = ResTransfer.TaskMgr.UploadStatus;

namespace ResTransfer.Upload
{
    /// <summary>
    /// The files UploadMgr sends to the content server, by upload id. A task added waits for the next Update (UploadMgr
    /// calls it every frame), which starts it: HttpClientAdapt.UploadToCS sends the file in chunks with the session in
    /// the address; each chunk answered moves the progress on. The last answer (the file's dentry) ends it as Success,
    /// anything else as Failded. Status and results are read by id.
    /// </summary>
    public class UploadClient
    {
        private static readonly UploadClient s_Instance = new UploadClient();
        public static UploadClient Instance { get { return s_Instance; } }

        private class Entry
        {
            public string Uri, LocalPath, DistPath, Scope;
            public TaskStatus Status = TaskStatus.Waiting;
            public float Progress;
            public string Error = "";
            public CsUploadBody Body;
            public NDCsHttpRequest Request;
        }

        private readonly Dictionary<string, Entry> m_Tasks = new Dictionary<string, Entry>();

        /// <summary>Queues the file (a task of the same id is replaced).</summary>
        public void AddUploadTask(string id, string uri, string localPath, string distPath, int scope, string sessionId)
        {
            m_Tasks[id] = new Entry { Uri = uri, LocalPath = localPath, DistPath = distPath, Scope = scope.ToString() };
        }

        /// <summary>Starts the waiting tasks.</summary>
        public void Update()
        {
            foreach (var entry in new List<Entry>(m_Tasks.Values))
            {
                if (entry.Status != TaskStatus.Waiting) continue;
                entry.Status = TaskStatus.Uploading;
                var e = entry;
                e.Request = HttpClientAdapt.UploadToCS<CsUploadBody>(new Uri(e.Uri), e.LocalPath, e.DistPath, e.Scope, body =>
                {
                    if (e.Status != TaskStatus.Uploading) return;
                    e.Body = body;
                    if (body != null && !string.IsNullOrEmpty(body.dentry_id))
                    {
                        e.Status = TaskStatus.Success;
                        e.Progress = 1f;
                    }
                    else
                    {
                        e.Status = TaskStatus.Failded;
                        e.Error = "上传失败：" + e.LocalPath;
                    }
                }, progress => e.Progress = progress);
            }
        }

        public void StopUploadTask(string id)
        {
            Entry entry;
            if (!m_Tasks.TryGetValue(id, out entry)) return;
            if (entry.Status == TaskStatus.Waiting || entry.Status == TaskStatus.Uploading)
            {
                entry.Status = TaskStatus.Failded;
                entry.Error = "上传任务中断";
            }
            if (entry.Request != null) entry.Request.Abort();
        }

        public void StopAllUploadTask()
        {
            foreach (var id in new List<string>(m_Tasks.Keys)) StopUploadTask(id);
        }

        /// <summary>The status name (Waiting, Uploading, Success, Failded); "" for an unknown id.</summary>
        public string GetStatus(string id)
        {
            Entry e;
            return m_Tasks.TryGetValue(id, out e) ? e.Status.ToString() : "";
        }

        public float GetUploadProgress(string id)
        {
            Entry e;
            return m_Tasks.TryGetValue(id, out e) ? e.Progress : 0f;
        }

        public string GetErrorMsg(string id)
        {
            Entry e;
            return m_Tasks.TryGetValue(id, out e) ? e.Error : "";
        }

        public string GetDentryId(string id) { var b = Body(id); return b == null ? "" : b.dentry_id; }

        /// <summary>Where the resource record points at the file: "${ref-path}" and its path on the content server.</summary>
        public string GetFileServerPath(string id) { var b = Body(id); return b == null ? "" : "${ref-path}" + b.path; }

        public string GetFileExt(string id) { var b = Body(id); return b == null ? "" : b.inode.ext; }

        public string GetFileCreateTime(string id) { var b = Body(id); return b == null ? "" : b.create_at; }

        public long GetFileSize(string id) { var b = Body(id); return b == null ? 0 : b.inode.size; }

        public string GetFileMD5(string id) { var b = Body(id); return b == null ? "" : b.inode.md5; }

        public string GetFileMime(string id) { var b = Body(id); return b == null ? "" : b.inode.mime; }

        private CsUploadBody Body(string id)
        {
            Entry e;
            return m_Tasks.TryGetValue(id, out e) && e.Status == TaskStatus.Success ? e.Body : null;
        }
    }
}
