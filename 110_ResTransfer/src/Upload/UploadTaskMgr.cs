/*
 * Declares a per-file upload status enum and a delegate returning upload speed as long.
 */
using ResTransfer;
using ResTransfer.Upload;
using ResTransfer.Common;

namespace ResTransfer.Upload
{
    //每个资源文件的上传状态
    public enum ResUploadStatus
    {
        Request,
        Abort,
    }
    //上传速度
    public delegate long UploadSpeed();
}
