/*
 * Pairs an NDCsHttpRequest with a DownloadStatus that starts as Waiting when the task is created.
 */
using HTTPClient.Module;

namespace GarreLor
{
    public class DownloadTask
    {
        public DownloadStatus status;
        public NDCsHttpRequest csDownloadRequest;

        public DownloadTask(NDCsHttpRequest request)
        {
            this.status = DownloadStatus.Waiting;
            this.csDownloadRequest = request;
        }
    }
}
