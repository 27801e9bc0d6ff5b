/// <summary>
/// 提供给下层的资源或者类型的外观接口
/// </summary>

using System;
using System.Collections.Generic;
using System.Reflection;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Resource transfer facade: download by guid, with or without unzipping, unzip alone, and load
    /// assemblies from a path.
    /// </summary>
    public interface ISRResTransferFacde
    {
        void Init(string setCachePath = "");

        /// <summary>
        /// Single-guid form of the list overload below. Both callbacks are optional.
        /// </summary>
        void ResourceDownLoadAndDepressZip(string guid, string depressPath, System.Action<bool> finishCallBack = null, System.Action<float,string> downloadProgressCb = null);

        void ResourceDownLoadAndDepressZip(List<string> guids, string depressPath, System.Action<bool> finishCallBack = null, System.Action<float, string> downloadProgressCb = null);

        /// <summary>
        /// Download without unzipping: finishCallBack receives a success flag with a string, and
        /// the progress callback a float with a string.
        /// </summary>
        void ResourceDownLoad(string guid, Action<bool, string> finishCallBack = null, Action<float, string> downloadProgressCb = null);

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="guids">guid半编</param>
        /// <param name="AllFinishCallBack">整体回调</param>
        /// <param name="finishCallBack">单个回调</param>
        /// <param name="downloadProgressCb">单个文件时回调</param>
        void ResourceDownLoad(List<string> guids, Action<bool> AllFinishCallBack = null, Action<bool, string> finishCallBack = null, Action<float, string> downloadProgressCb = null);


        /// <summary>
        /// 反射控制台/设备资源类型
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        List<Assembly> InjectAssemblyByPath(string path);

        /// <summary>
        /// Unzips by guid into directPath. isCover defaults to true, and the optional callback gets
        /// a flag and a string.
        /// </summary>
        void DepressZip(string guid, string directPath, bool isCover = true, System.Action<bool, string> callBack = null);
    }
}
