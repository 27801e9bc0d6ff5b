using Newtonsoft.Json;
using UnityEngine;

namespace ResTransfer.Upload
{
    /// <summary>
    /// Result code passed back with a failed upload.
    /// </summary>
    public enum UploadErrorCode
    {
        /// <summary>
        /// 没有错误
        /// </summary>
        None,
        /// <summary>
        /// 参数无效
        /// </summary>
        ParamInvalid,
        /// <summary>
        /// 文件不存在
        /// </summary>
        FileNotExist,
        /// <summary>
        /// 错误
        /// </summary>
        Error,
    }

    enum UploadStatus
    {
        Waiting = 0,
        Uploading,
        Success,
        Failded,
    }



    /// <summary>
    /// Called when a single upload ends, whether it succeeded or failed.
    /// </summary>
    internal delegate void  UploadFinished(UploadInfo info);

    /// <summary>
    /// 上传到CS请求的回调
    /// </summary>
    /// <param name="result">返回的文件信息列表</param>
    public delegate void UploadToCsFinished(UploadFilesData result);
    /// <summary>
    ///上传到服务器请求的回调,返回结果为原数据返回json字符串
    /// </summary>
    /// <param name="result">protocol=0为http传输(大于1024B),protocol=1为tcp传输(小于1024B)</param>
    public delegate void UploadFilesFinish(string result);
}
