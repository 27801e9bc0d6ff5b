using System;
using System.IO;
using System.Net;
using System.Threading;

namespace GarreLor
{
    /// <summary>
    /// The download worker of DownloadClinet: one background thread per file (started by Download). It fetches the
    /// URL into LOCALPATH.tmp, following redirects (the CS realUrl answers with one), then moves it to the local path.
    /// A failed attempt is retried while RetryTimes lasts (5 retries, so 6 attempts), a second apart; a stop
    /// (IsTaskStop, or the status set to Stop) ends it at the next block read. Sizes, speed and status are written on
    /// the entry, which Update and ExcuteCallback read on the main thread.
    /// </summary>
    internal partial class DownloadClinet
    {
        /// <summary>Pause before a retry.</summary>
        internal static int RetryDelayMilliseconds = 1000;

        private void TDownload(object state)
        {
            string url = (string)state;
            DownloadClientData data;
            lock (locker)
            {
                data = GetDownloadDataInner(url);
            }
            try
            {
                if (data == null) return;
                while (true)
                {
                    string error = DownloadOnce(data);
                    if (error == null)
                    {
                        data.ErrorMessage = "";
                        data.Status = DownloadStatus.Success;
                        return;
                    }
                    if (IsStopped(data))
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
                    Thread.Sleep(RetryDelayMilliseconds);
                }
            }
            finally
            {
                Interlocked.Decrement(ref CurDownloadCount);
            }
        }

        private static bool IsStopped(DownloadClientData data)
        {
            return data.IsTaskStop || data.Status == DownloadStatus.Stop;
        }

        /// <summary>One attempt: null when the file is in place, else the error.</summary>
        private static string DownloadOnce(DownloadClientData data)
        {
            string temp = data.LocalPath + ".tmp";
            try
            {
                if (IsStopped(data)) return "stopped";
                data.Status = DownloadStatus.Downloading;
                data.DownloadedSize = 0;
                data.DownloadSpeed = 0;
                var request = (HttpWebRequest)WebRequest.Create(data.Url);
                request.Timeout = 30000;
                request.ReadWriteTimeout = 30000;
                // The queue above decides how many downloads run (up to five); the framework's default of two connections
                // a host must not hold the rest back.
                if (request.ServicePoint.ConnectionLimit < 5) request.ServicePoint.ConnectionLimit = 5;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var input = response.GetResponseStream())
                {
                    data.FileSize = response.ContentLength > 0 ? response.ContentLength : 0;
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(data.LocalPath)));
                    var started = DateTime.Now;
                    using (var output = File.Create(temp))
                    {
                        var buffer = new byte[65536];
                        int n;
                        while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (IsStopped(data)) return "stopped";
                            output.Write(buffer, 0, n);
                            data.DownloadedSize += n;
                            double seconds = (DateTime.Now - started).TotalSeconds;
                            if (seconds > 0) data.DownloadSpeed = (long)(data.DownloadedSize / seconds);
                        }
                    }
                    if (data.FileSize > 0 && data.DownloadedSize != data.FileSize)
                        return "download incomplete: " + data.DownloadedSize + " of " + data.FileSize + " bytes";
                    data.FileSize = data.DownloadedSize;
                }
                DeleteFileQuietly(data.LocalPath);
                File.Move(temp, data.LocalPath);
                return null;
            }
            catch (Exception e)
            {
                return e.Message + ", url:" + data.Url;
            }
            finally
            {
                DeleteFileQuietly(temp);
            }
        }

        private static void DeleteFileQuietly(string path)
        {
            try
            {
                if (File.Exists(path)) File.Delete(path);
            }
            catch (Exception)
            {
            }
        }
    }
}
