/*
 * Declares the states of an MD5 calculation, including a stop state, and the callback type that
 * receives a CaculateFileParam result.
 */
using ResTransfer;
using System.Security.Cryptography;
using ResTransfer.Common;


//验证服务器hash 值返回的结果
namespace ResTransfer.Upload
{
    internal enum CaculateMD5Status
    {
        Waiting,
        Caculating,
        Success,
        Failded,
        Stop
    }

    /// <summary>
    /// Md5取值的回调
    /// </summary>
    /// <returns></returns>
    internal delegate void GetMD5CallBack(CaculateFileParam param);
}
