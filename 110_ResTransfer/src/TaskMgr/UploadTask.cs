/*
 * Pairs a resource id with its upload request and a status that starts as Waiting.
 */
using HTTPClient;
using HTTPClient.Module;
namespace ResTransfer.TaskMgr
{
    public class UploadTask
    {
        public string ResourceID;
        public UploadStatus Status;
        public NDCsHttpRequest csUploadRequest;

        public UploadTask(string resID , NDCsHttpRequest request)
        {
            ResourceID = resID;
            Status = UploadStatus.Waiting;
            csUploadRequest = request;
        }

    }

}
