using ResTransfer;

namespace ResTransfer.RequestInterface
{
    /// <summary>
    /// 文件上传完成回调
    /// </summary>
    /// <param name="result"></param>
    internal delegate void UploadFileFinished(UploadFileResult result);
}
