/*
 * Mutable state of one download task: source url, local path, byte counts, speed, retry count,
 * error text, stop flag and status.
 */
using UnityEngine;

namespace GarreLor
{
    class DownloadClientData
    {
        public DownloadClientData() { }
        /// <summary>
        /// Constructors fill only identity fields; sizes, retries and speed start at 0, the flags
        /// at false and ErrorMessage at null.
        /// </summary>
        public DownloadClientData(string id, string url)
        {
            this.Id = id;
            this.Url = url;
        }

        public DownloadClientData(string id, string url, string localPath)
        {
            this.Id = id;
            this.Url = url;
            this.LocalPath = localPath;
        }

        public bool Important { get; set; }
        public string Id { get; set; }
        public string Url { get; set; }
        public string LocalPath { get; set; }
        public long FileSize { get; set; }
        public long DownloadedSize { get; set; }
        public string ErrorMessage { get; set; }
        public int RetryTimes { get; set; }
        public bool IsTaskStop { get; set; }
        public DownloadStatus Status { get; set; }
        public long DownloadSpeed { get; set; }
    }
}
