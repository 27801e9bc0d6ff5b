/*
 * Manages device resource files under settable resource and config root paths. Init takes a device
 * name. The manager then reports per-device data paths and a zip path, gathers GUIDs to download,
 * downloads and unzips them, injects assemblies, and loads the package config.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SRInputDeviceLib
{
    public interface ISRResFileManager
    {
        string ResRootPath { get; set; }


        string ConfigRootPath { get; set; }

        /// <summary>
        /// 得到压缩包下载路径
        /// </summary>
        string GetDepressZipPath { get; }


        /// <summary>
        /// 根据资源包获取资源地址
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        string GetDeviceResDataPath(string deviceName);

        /// <summary>
        /// 资源类的初始化
        /// </summary>
        /// <param name="strDeviceName"></param>
        void Init(string strDeviceName);

        void InitResFactory();


        List<string> GetDownlownGUID();

        void RInjectAssemblyByPath();

        /// <summary>
        /// Both callbacks are optional. finishCallBack gets a success flag; downloadProgressCb gets
        /// a float progress and a string.
        /// </summary>
        void ResourceDownLoadAndDepressZip(List<string> guid, string depressPath, System.Action<bool> finishCallBack = null, System.Action<float, string> downloadProgressCb = null);

        /// <summary>
        /// 本地资源文件加载
        /// </summary>
        /// <returns></returns>
        bool LoadPackageConfig();
    }
}
