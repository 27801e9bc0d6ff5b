/*
 * Plain data holders for downloads, with no logic of their own. DownloadData carries one task's
 * identity, target, size counters, retry and stop state, status and speed. ResumeData pairs a URL
 * with a break point and the total size.
 */
namespace ResTransfer.Download.DownloadClient
{
    public class DownloadData
    {
        public DownloadData() { }

        /// <summary>
        /// LocalPath stays null and every numeric property stays zero. Status starts at Waiting,
        /// the enum's zero value.
        /// </summary>
        public DownloadData(string id, string url)
        {
            Id = id;
            Url = url;
        }

        public DownloadData(string id, string url, string localPath)
        {
            Id = id;
            Url = url;
            LocalPath = localPath;
        }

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

    public class ResumeData
    {
        public string Url;

        public long BreakPoint;

        public long FileSize;
    }
}
