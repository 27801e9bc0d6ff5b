/*
 * Declares callback types for finished downloads, for polling progress and speed, and the status
 * values a download moves through.
 */
namespace  ResTransfer.Download
{
    public delegate void DownloadFinished(string infos);
    public delegate void DownloadListFinished(string infos);
    public delegate void GetFileFinish(string info);
    public delegate void GetFilesFinished(string infos);

    internal delegate double DownloadProgress();

    internal delegate long DownloadSpeed();

    public enum DownloadStatus
    {
        Waiting = 0,
        Downloading,
        Success,
        Failded,
        Stop
    }
}
