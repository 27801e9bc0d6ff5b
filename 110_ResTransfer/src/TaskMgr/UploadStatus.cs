/*
 * Lists upload states: waiting, uploading, and finishing with success or failure.
 */
using ResTransfer.Upload;
using ResTransfer.UploadTool;

namespace ResTransfer.TaskMgr
{
    public enum UploadStatus
    {
        Waiting,
        Uploading,
        Success,
        Failded,
    }
}
