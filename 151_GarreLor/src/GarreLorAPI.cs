/*
 * Declares the package's shared vocabulary. It has callback delegates for loading, downloading,
 * copying, cache import and export, local resources and file checks, plus internal enums for
 * platform, file category and copy and download states. The file holds no logic; it only fixes the
 * signatures and value sets that other code passes around. In this document, ResLoaderFactory uses
 * DelegateLoadFinished as each request's completion callback and LoadProgress as a progress value
 * that callers poll.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using VLNet;
using VLAsyncTask.Downloader;
using VLAsyncTask;
using VLAsyncTask.Fetcher;
using VLAsyncTask.RunnerQueue;
using VLAsyncTask.Request;
using LanbeTecDownload.Request;
using VLNet.API;

namespace GarreLor
{
    /// <summary>
    /// Completion callback for one load request; ResLoaderFactory invokes it with the loader's
    /// ResLoaderData, which carries errorMsg when the load fails.
    /// </summary>
    public delegate void DelegateLoadFinished(ResLoaderData baseResLoaderFinish);
    public delegate double DownloadProgress();
    public delegate long DownloadSpeed();
    /// <summary>
    /// Pollable progress: ResLoaderFactory first hands out one bound to the loader's
    /// GetLoaderProgress, then one that always returns 1 once loading ends.
    /// </summary>
    public delegate float LoadProgress();

    internal enum Platform
    {
        NONE,
        WINDOWS,
        ANDROID,
        IOS,
        WEB,
        CROSS
    }
    internal enum LanbeTecCategory
    {
        NONE = 0,
        PLATFORM_FILE,
        UNITY_PACKAGE,
        CONFIG_FILE,
        SOURCE_FILE,
        INTRODUCTION_IMAGE
    }

    /// <summary>
    /// CopyStatus and DownloadStatus use the same names with the same numbers, 0 to 4.
    /// </summary>
    internal enum CopyStatus
    {
        Waiting = 0,
        Copying = 1,
        Success = 2,
        Failded = 3,
        Stop = 4
    }

    internal enum DownloadStatus
    {
        Waiting = 0,
        Downloading = 1,
        Success = 2,
        Failded = 3,
        Stop = 4
    }

    public delegate void GetFilesFinished(List<DownloadData> infos);
    public delegate void GetFileFinished(DownloadData info);
    public delegate void ExportCacheFinish(List<string> listGuids, string errMsg);
    public delegate void ImportCacheFinish(List<string> listGuids, string errMsg);

    /// <summary>
    /// 下载信息体
    /// </summary>
    internal delegate void GetDownloadInfoFinished(DownloadBody info, string error);

    /// <summary>
    /// 提交下载执行回调
    /// </summary>
    internal delegate void DownloadCallBack(string id, string error, string status, string localPath);

    /// <summary>
    /// 下载信息集合回调
    /// </summary>
    internal delegate void GetDownloadInfosFinished(List<DownloadBody> infos, string error);


    internal delegate void CopyCallBack(CopyFileParam param);


    internal delegate void GetMd5Finish(string md5code);

    public delegate void LoadAssetsFinish(List<ResLoaderData> datas);

    public delegate void AddLocalResourcesFinish(Dictionary<string, string> dicFiles, string errMsg);

    /// <summary>
    /// 素材数据信息
    /// </summary>
    internal delegate void GetPluginFinished(PluginBody info, string error);

    internal delegate void GetCheckedFilesFinish(Dictionary<string, string> dicHasFils, Dictionary<string, string> dicTaskFiles, string errMsg);
}
