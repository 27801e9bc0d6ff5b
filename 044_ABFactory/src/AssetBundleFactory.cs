/*
 * Public entry point for loading AssetBundles, either by resource ID through GarreLor's download
 * factory or from a local file path. Both paths wrap the local file path in a LoadData and pass it
 * to ResLoaderFactory.Instance.LoadABRes. Errors are reported by calling the caller's callback
 * with an ABLoaderData whose errorMsg is set. Download progress is scaled into the range 0 to 0.8,
 * and MyDebug prefixes and colors log lines according to LogType.
 */
using System;

namespace ABFactory
{
    public class AssetBundleFactory
    {
        /// <summary>
        /// Created lazily on first access; the getter takes no lock.
        /// </summary>
        private static AssetBundleFactory instance;
        public static AssetBundleFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AssetBundleFactory();
                }
                return instance;
            }
        }
        private AssetBundleFactory() { }


        /// <summary> 
        ///  使用此接口加载AssetBundle，若内存有缓存则使用缓存。
        ///  从资源服务器加载AssetBundle，先将AssetBundle下载到本地后再加载到内存使用。
        /// </summary>
        /// <param name="resID"></param>
        /// <param name="dgLoadFinished"></param>
        /// <param name="progressAction"></param>
        public void LoadAssetBundleById(string resID, DelegateLoadFinished dgLoadFinished, Action<float> progressAction = null)
        {
            var downloadModel = new GarreLor.DownloadModel(resID, GarreLor.LODValue.NONE, GarreLor.ResStyle.Source, GarreLor.FileCategory.AssetBundle, false);
            // Starts true and becomes false once any nonzero download progress is seen; the
            // completion lambda reads it afterwards, so the flag passed on tells whether the file
            // had to be fetched.
            bool isLocal = true;
            GarreLor.ResFactory.Instance.GetAssetFile(downloadModel, (GarreLor.DownloadData finish) =>
            {
                if (string.IsNullOrEmpty(finish.Error) && finish != null)
                {
                    LoadData datas = new LoadData(finish.LocalPath, dgLoadFinished, progressAction, false, isLocal);
                    ResLoaderFactory.Instance.LoadABRes(datas);
                }
                else
                {
                    MyDebug.Log("下载错误信息：" + finish.Error);
                    ABLoaderData _data = new ABLoaderData();
                    _data.errorMsg = finish.Error;
                    dgLoadFinished(_data);
                    return;
                }
            }, (GarreLor.DownloadProgress progressDownAction) =>
            {
                // Scales download progress to 80 percent of the bar; for example a raw 0.5 becomes
                // 0.4.
                float progressPercentage = (float)progressDownAction() * 0.8f;
                // A raw value of 1 gives 0.8, which fails this test, so download completion itself
                // is not reported as progress.
                if (progressPercentage >= 0 && progressPercentage < 0.8)
                {
                    // Any nonzero progress means bytes were downloaded rather than found locally.
                    if (progressPercentage != 0) { isLocal = false; }
                    if (progressAction != null) { progressAction(progressPercentage); }
                }

            }, false);
        }

        /// <summary>
        ///使用此接口加载本地AssetBundle文件，若内存有缓存则使用缓存。
        /// </summary>
        /// <param name="resPath">资源AssetBundle文件的本地路径</param>
        /// <param name="dgLoadFinished"></param>
        /// <param name="progressAction"></param>
        public void LoadAssetBundleByPath(string resPath, DelegateLoadFinished dgLoadFinished, Action<float> progressAction = null)
        {
            // An empty path fails at once: the callback receives the error first, then progress is
            // reported as 0.
            if (string.IsNullOrEmpty(resPath))
            {
                ABLoaderData _data = new ABLoaderData();
                _data.errorMsg = "加载资源路径不能为空";
                dgLoadFinished(_data);
                if (progressAction != null)
                {
                    progressAction(0.0f);
                }
                return;
            }

            // On Android the file existence check is skipped, and the path is passed on without
            // it.
            if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android)
            {
                if (!System.IO.File.Exists(resPath))
                {
                    ABLoaderData _data = new ABLoaderData();
                    _data.errorMsg = "加载资源路径不存在！";
                    dgLoadFinished(_data);
                    if (progressAction != null)
                    {
                        progressAction(0.0f);
                    }
                    return;
                }
            }
            // Local files are flagged isLocal true and are not marked Important.
            LoadData datas = new LoadData(resPath, dgLoadFinished, progressAction, false, true);
            ResLoaderFactory.Instance.LoadABRes(datas);
        }
    }

    internal class MyDebug
    {
        const string ComponentName = "[AssetBundleFactory]";

        /// <summary>
        /// All three levels write through Debug.Log and differ only in color tags, red for ERROR
        /// and yellow for WARRNING; a value outside these three cases prints nothing.
        /// </summary>
        public static void Log(string log, LogType logType = LogType.NONE)
        {
            switch (logType)
            {
                case LogType.NONE:
                    log = $"{ComponentName} : [{log}]";
                    UnityEngine.Debug.Log(log);
                    break;
                case LogType.WARRNING:
                    log = $"<color=yellow>{ComponentName} :</color> [{log}]";
                    UnityEngine.Debug.Log(log);
                    break;
                case LogType.ERROR:
                    log = $"<color=red>{ComponentName} :</color> [{log}]";
                    UnityEngine.Debug.Log(log);
                    break;
            }
        }
    }
}
