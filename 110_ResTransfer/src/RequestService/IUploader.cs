using ResTransfer.UploadTool;
using UnityEngine;
namespace  ResTransfer.RequestService
{
    /// <summary>
    /// 外部文件上传接口
    /// </summary>
    /// <param name="result"></param>
    public delegate void UploadFinished(UploadResult result);
}
