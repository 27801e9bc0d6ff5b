/*
 * Holds the state of one download entry: id, url, target path, byte counts, retry budget, stop
 * flag, status and speed. DownLoadTaskIDs groups a list of ids under one shared status.
 */
using System.Collections.Generic;

namespace GarreLor
{
    /// <summary>
    /// 下载客户端数据
    /// </summary>
    internal class DownloadClientData
    {
        public DownloadClientData()
        {

        }

        /// <summary>
        /// LocalPath stays null here. Status starts as Waiting (enum value 0), and the counters
        /// start at zero until they are set.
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

        /// <summary>
        /// 标识资源是否需要优先下载
        /// </summary>
        public bool Important { get; set; }

        /// <summary>
        /// 唯一标识码
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 下载地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 本地存储地址
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// 已下载数据大小
        /// </summary>
        public long DownloadedSize { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 剩余重试次数
        /// </summary>
        public int RetryTimes { get; set; }

        /// <summary>
        /// 任务停止标记
        /// </summary>
        public bool IsTaskStop { get; set; }

        /// <summary>
        /// 下载状态
        /// </summary>
        public DownloadStatus Status { get; set; }

        /// <summary>
        /// 下载速度
        /// </summary>
        public long DownloadSpeed { get; set; }
    }

    /// <summary>
    /// Pairs a list of resource ids with one status, which is Waiting unless one is given. The list
    /// is stored by reference, so the caller's later changes to it show through.
    /// </summary>
    internal class DownLoadTaskIDs
    {
        public List<string> ResAssetsIDs;
        public DownloadStatus status;
        public DownLoadTaskIDs(List<string> resAssetsIds, DownloadStatus downloadStatus= DownloadStatus.Waiting)
        {
            this.ResAssetsIDs = resAssetsIds;
            this.status = downloadStatus;
        }
    }
}
