using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using ResTransfer.Download.DownloadClient;

namespace ResTransfer.Download
{
    /// <summary>
    /// The files DownloadMgr fetches, by download id: each task is a worker thread that gets its URL (following the
    /// content server's realUrl redirect) into LOCALPATH.tmp, then moves it to the local path; a failed attempt is
    /// tried again while RetryTimes lasts. A stop ends it at the next block read. Update (DownloadMgr calls it every
    /// frame) measures each task's speed over the last second. Status, progress and the task (as JSON) are read by id.
    /// </summary>
    public class DownloadClinet
    {
        private static readonly DownloadClinet s_Instance = new DownloadClinet();
        public static DownloadClinet Instance { get { return s_Instance; } }

        private const int Retries = 2;
        private readonly Dictionary<string, DownloadData> m_Tasks = new Dictionary<string, DownloadData>();
        private readonly Dictionary<string, long> m_LastSize = new Dictionary<string, long>();
        private DateTime m_LastSample = DateTime.Now;

        /// <summary>Starts fetching url into localPath under id (a task of the same id is replaced).</summary>
        public void AddDownloadTask(string id, string url, string localPath)
        {
            var data = new DownloadData(id, url, localPath) { RetryTimes = Retries, Status = DownloadStatus.Waiting };
            lock (m_Tasks) m_Tasks[id] = data;
            new Thread(() => Work(data)) { IsBackground = true, Name = "ResTransfer download " + id }.Start();
        }

        public void Update()
        {
            if ((DateTime.Now - m_LastSample).TotalSeconds < 1) return;
            double seconds = (DateTime.Now - m_LastSample).TotalSeconds;
            m_LastSample = DateTime.Now;
            lock (m_Tasks)
            {
                foreach (var data in m_Tasks.Values)
                {
                    long last;
                    m_LastSize.TryGetValue(data.Id, out last);
                    long now = data.DownloadedSize;
                    data.DownloadSpeed = data.Status == DownloadStatus.Downloading ? (long)(Math.Max(0, now - last) / seconds) : 0;
                    m_LastSize[data.Id] = now;
                }
            }
        }

        /// <summary>The task as JSON (DownloadClient.DownloadData); "" for an unknown id.</summary>
        public string GetDownloadData(string id)
        {
            var data = Find(id);
            return data == null ? "" : JsonConvert.SerializeObject(data);
        }

        /// <summary>The status name (Waiting, Downloading, Success, Failded, Stop); "" for an unknown id.</summary>
        public string GetDownloadStatus(string id)
        {
            var data = Find(id);
            return data == null ? "" : data.Status.ToString();
        }

        public string GetLocalPath(string id)
        {
            var data = Find(id);
            return data == null ? "" : data.LocalPath;
        }

        /// <summary>0..1; 1 once done.</summary>
        public float GetDownloadProgress(string id)
        {
            var data = Find(id);
            if (data == null) return 0f;
            if (data.Status == DownloadStatus.Success) return 1f;
            return data.FileSize > 0 ? Math.Min(1f, (float)data.DownloadedSize / data.FileSize) : 0f;
        }

        public long GetDownloadSpeed(string id)
        {
            var data = Find(id);
            return data == null ? 0 : data.DownloadSpeed;
        }

        public void StopDownloadTask(string id)
        {
            var data = Find(id);
            if (data != null) data.IsTaskStop = true;
        }

        public void StopAllDownload()
        {
            lock (m_Tasks) foreach (var data in m_Tasks.Values) data.IsTaskStop = true;
        }

        private DownloadData Find(string id)
        {
            DownloadData data;
            lock (m_Tasks) return id != null && m_Tasks.TryGetValue(id, out data) ? data : null;
        }

        private static void Work(DownloadData data)
        {
            while (true)
            {
                string error = DownloadOnce(data);
                if (error == null)
                {
                    data.Status = DownloadStatus.Success;
                    return;
                }
                if (data.IsTaskStop)
                {
                    data.ErrorMessage = "下载任务停止";
                    data.Status = DownloadStatus.Stop;
                    return;
                }
                if (data.RetryTimes <= 0)
                {
                    data.ErrorMessage = error;
                    data.Status = DownloadStatus.Failded;
                    return;
                }
                data.RetryTimes--;
                Thread.Sleep(500);
            }
        }

        /// <summary>One attempt: null when the file is in place, else the error.</summary>
        private static string DownloadOnce(DownloadData data)
        {
            string temp = data.LocalPath + ".tmp";
            try
            {
                if (data.IsTaskStop) return "stopped";
                data.Status = DownloadStatus.Downloading;
                data.DownloadedSize = 0;
                var request = (HttpWebRequest)WebRequest.Create(data.Url);
                request.Timeout = 30000;
                request.ReadWriteTimeout = 30000;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var input = response.GetResponseStream())
                {
                    data.FileSize = Math.Max(0, response.ContentLength);
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(data.LocalPath)));
                    using (var output = File.Create(temp))
                    {
                        var buffer = new byte[65536];
                        int n;
                        while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (data.IsTaskStop) return "stopped";
                            output.Write(buffer, 0, n);
                            data.DownloadedSize += n;
                        }
                    }
                    if (data.FileSize > 0 && data.DownloadedSize != data.FileSize)
                        return "download incomplete: " + data.DownloadedSize + " of " + data.FileSize + " bytes";
                    data.FileSize = data.DownloadedSize;
                }
                if (File.Exists(data.LocalPath)) File.Delete(data.LocalPath);
                File.Move(temp, data.LocalPath);
                return null;
            }
            catch (Exception e)
            {
                return e.Message + ", url:" + data.Url;
            }
            finally
            {
                try { if (File.Exists(temp)) File.Delete(temp); } catch (Exception) { }
            }
        }
    }
}
