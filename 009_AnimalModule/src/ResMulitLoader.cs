/*
 * Resolves resource ids into Unity assets in two stages: it first fetches the file through
 * ResFactory's download service, then gives the local path, prefixed with a platform file scheme,
 * to one shared BaseLoader. Most Load methods follow the same pattern: build a DownloadModel at
 * LOD2, forward to the matching BaseLoader call on success, report null to the caller on any
 * download error, and pass progress on as a float. Textures requested as LodAssetInfo go through
 * MultisimLoader instead. Shaders are loaded directly when given a cloud id. Otherwise a
 * name-to-GUID table is loaded once from a config whose id is stored in streaming assets, and a
 * shader with no GUID falls back to a bundled local asset bundle.
 */
using AnimalEditor.Common;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using GarreLor;
using MultisimLoad;
using MultiLoader.Data;

namespace AnimalModule
{
    /// <summary>
    /// Every failure reaches the caller as a null argument to completeCb; the error text, where it
    /// is kept at all, goes only to the Unity log.
    /// </summary>
    public class ResMulitLoader : IAssetLoader
    {
        /// <summary>
        /// Root folder of the bundled shader asset bundles; it already carries a file scheme on
        /// iPhone and desktop builds but is a bare path on Android.
        /// </summary>
        private string _shaderPath;
        private string _fileProtocol;
        /// <summary>
        /// Names the per-platform subfolder inside each shader's directory; any platform other than
        /// Android or iPhone player uses the windows folder.
        /// </summary>
        private string _platform;
        /// <summary>
        /// ClearLoadCache forwards to this same instance, so every Load method here shares whatever
        /// BaseLoader keeps between calls.
        /// </summary>
        private BaseLoader loader = new BaseLoader();

        public ResMulitLoader()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _shaderPath = string.Format("{0}/AnimalModule", Application.streamingAssetsPath);
                    _fileProtocol = "file://";
                    _platform = "android";
                    break;

                case RuntimePlatform.IPhonePlayer:
                    _shaderPath = string.Format("file://{0}/Raw/AnimalModule", Application.dataPath);
                    _fileProtocol = "file://";
                    _platform = "IOS";
                    break;

                default:
                    _shaderPath = string.Format("file:///{0}/AnimalModule", Application.streamingAssetsPath);
                    _fileProtocol = "file:///";
                    _platform = "windows";
                    break;
            }
        }

        public void ClearLoadCache(string resId, AnimalAssetType type)
        {
            loader.ClearLoadCache(resId, type);
        }

        public void LoadAssetBundle<T>(string resId, Action<T> completeCb, Action<float> progressCb = null) where T : class
        {
            Debug.LogFormat("{0} 's Type: {1}", resId, typeof(T));

            var startTime = Time.realtimeSinceStartup;
            // Only an exact LodAssetInfo type takes this branch, and its texture comes from
            // MultisimLoader at LOD2 rather than through ResFactory and BaseLoader.
            if(typeof(T) == typeof(LodAssetInfo))
            {
                MultisimLoader.MultiTextureLoad(resId, LODValue.LOD2, (progress)=> {
                    progressCb?.Invoke(progress);
                }, 
                (data)=> {
                    // The completion callback fires even on error, carrying whatever loadObject
                    // and lod the failed result holds, so the error case is reported as null here.
                    if(data.bError)
                    {
                        Debug.LogError("Download Texture Error: " + data.errorMsg);
                        completeCb?.Invoke(null);
                        return;
                    }
                    else
                    {
                        // Logs the lod that was actually delivered, as reported by the result,
                        // together with the real time elapsed since the request started.
                        Debug.Log(String.Format("Load {0} Texture: {1} Texture'Size: {2} Time: {3} {4}  During:{5}", data.lod, resId, data.loadObject.width, DateTime.Now, Time.time, Time.realtimeSinceStartup - startTime));
                    }
                    // The as T cast yields a value here because this branch only runs when T is
                    // LodAssetInfo; data.lod is stored as its integer value.
                    completeCb?.Invoke(new LodAssetInfo() {
                        Object = data.loadObject,
                        Lod = (int)data.lod
                    } as T);
                });
            }
            else
            {
                // Any other T is downloaded with the AssetBundle file category and then opened
                // from disk by BaseLoader, which receives the caller's callbacks directly.
                var downloadModel = new DownloadModel(resId, LODValue.LOD2, ResStyle.Source, FileCategory.AssetBundle, true);
                ResFactory.Instance.GetAssetFile(downloadModel, (DownloadData res) =>
                {
                    if (string.IsNullOrEmpty(res.Error))
                    {
                        Debug.Log(string.Format("Download Succeed:{0}", res.LocalPath));

                        loader.LoadAssetBundle<T>(_fileProtocol + res.LocalPath, completeCb, progressCb);
                    }
                    else
                        completeCb?.Invoke(null);
                },
                (progress) =>
                {
                    // ResFactory reports progress as a delegate, so it is invoked on each
                    // notification and its value narrowed to float.
                    progressCb?.Invoke((float)progress.Invoke());
                });
            }
        }

        public void LoadBytes(string resId, Action<byte[]> completeCb, Action<float> progressCb = null)
        {
            var downloadModel = new DownloadModel(resId, LODValue.LOD2, ResStyle.Source, FileCategory.Media, true);
            ResFactory.Instance.GetAssetFile(downloadModel, (DownloadData res) =>
            {
                if (string.IsNullOrEmpty(res.Error))
                {
                    Debug.Log(string.Format("Download Succeed: {0}", res.LocalPath));

                    loader.LoadBytes(_fileProtocol + res.LocalPath, completeCb, progressCb);
                }
                else
                {
                    completeCb?.Invoke(null);
                }
            },
            (progress) =>
            {
                progressCb?.Invoke((float)progress.Invoke());
            });
        }

        public void LoadText(string resId, Action<string> completeCb, Action<float> progressCb = null)
        {
            // Differs from LoadBytes only by tagging the request with the CONFIG_FILE category.
            var downloadModel = new DownloadModel(resId, LODValue.LOD2, ResStyle.Source, FileCategory.Media, true) { LanbeTecCategory = "CONFIG_FILE" };
            ResFactory.Instance.GetAssetFile(downloadModel, (DownloadData res) =>
            {
                if (string.IsNullOrEmpty(res.Error))
                {
                    Debug.Log(string.Format("Download Succeed: {0}", res.LocalPath));

                    loader.LoadText(_fileProtocol + res.LocalPath, completeCb, progressCb);
                }
                else
                {
                    completeCb?.Invoke(null);
                }
            },
            (progress) =>
            {
                progressCb?.Invoke((float)progress.Invoke());
            });
        }

        public void LoadTexture(string resId, Action<Texture2D> completeCb, Action<float> progressCb = null)
        {
            //如果含有后缀名，则先去掉后缀名，在进行下载
            if (resId.Contains("."))
            {
                // GetFileNameWithoutExtension also drops any directory part and removes only the
                // last extension, so "dir/a.b.png" becomes "a.b".
                resId = Path.GetFileNameWithoutExtension(resId);
            }

            var downloadModel = new DownloadModel(resId, LODValue.LOD2, ResStyle.Source, FileCategory.Media, true);
            ResFactory.Instance.GetAssetFile(downloadModel, (DownloadData res) =>
            {
                if (string.IsNullOrEmpty(res.Error))
                {
                    Debug.Log(string.Format("Download Succeed: {0}", res.LocalPath));

                    loader.LoadTexture(_fileProtocol + res.LocalPath, completeCb, progressCb);
                }
                else
                {
                    completeCb?.Invoke(null);
                }
            },
            (progress) =>
            {
                progressCb?.Invoke((float)progress.Invoke());
            });
        }

        public void LoadShader(string resId, Action<Shader> completeCb, Action<float> progressCb = null)
        {
            //如果是云Id
            if (GuidHelper.IsCloudId(resId))
            {
                // Cloud ids skip the name table entirely and are loaded as an asset bundle typed
                // as Shader.
                LoadAssetBundle<Shader>(resId, completeCb, progressCb);
            }
            else
            {
                // The final callback turns the sequence's result into a Shader or null; the steps
                // below are added in the order they are meant to run.
                AsyncSequence asyncSeq = new AsyncSequence((result) =>
                {
                    if (result.IsSuccess)
                    {
                        Debug.Log("Shader Load Success");
                        completeCb?.Invoke(result.Data as Shader);
                    }
                    else
                    {
                        Debug.LogError("Shader Load Fail : " + result.ErrorMsg);
                        completeCb?.Invoke(null);
                    }
                });

                //加载Shader配置
                asyncSeq.Add((callback) =>
                {
                    // The config is fetched only while ShaderLoader is not initialized; once
                    // LoadShaderConfig has called Init, later calls pass straight to the lookup.
                    if (ShaderLoader.Inited)
                    {
                        callback?.Invoke(AsyncResult.Success);
                    }
                    else
                    {
                        CoroutineHelper.Start(LoadShaderConfig(callback));
                    }
                });

                asyncSeq.Add((callback) =>
                {
                    //根据名字映射GUID
                    var shaderGuid = ShaderLoader.Instance.GetGuidByName(resId);
                    // The lookup relies on the previous step having run Init, since the GUID table
                    // comes from that config; a name with no GUID is treated as a bundled shader,
                    // while a mapped GUID is loaded through the download service like a cloud id.
                    if (string.IsNullOrEmpty(shaderGuid))
                    {
                        //从本地目录加载
                        var shaderPath = string.Format("{0}/{1}/{2}/{3}.assetbundle", _shaderPath, resId, _platform, resId);

                        loader.LoadShader(shaderPath, (shader) =>
                        {
                            // Both branches turn a null shader into a failed result that names
                            // resId rather than the GUID.
                            if (shader != null)
                            {
                                callback?.Invoke(AsyncResult<Shader>.GetSuccess(shader));
                            }
                            else
                            {
                                callback?.Invoke(AsyncResult<Shader>.GetFailed(string.Format("shader加载失败 ：{0}", resId)));
                            }
                        }, progressCb);
                    }
                    else
                    {
                        //从CDN加载
                        LoadAssetBundle<Shader>(shaderGuid, (shader)=>
                        {
                            if (shader != null)
                            {
                                callback?.Invoke(AsyncResult<Shader>.GetSuccess(shader));
                            }
                            else
                            {
                                callback?.Invoke(AsyncResult<Shader>.GetFailed(string.Format("shader加载失败 ：{0}", resId)));
                            }
                        }, progressCb);
                    }
                }); 

                // Starts the chain; completeCb is called from the sequence's final callback, which
                // may happen after this method has returned.
                asyncSeq.Do();
            }
        }

        public void LoadAudioClip(string resId, Action<AudioClip> completeCb, Action<float> progressCb = null)
        {
            var downloadModel = new DownloadModel(resId, LODValue.LOD2, ResStyle.Source, FileCategory.Media, true);
            ResFactory.Instance.GetAssetFile(downloadModel, (DownloadData res) =>
            {
                if (string.IsNullOrEmpty(res.Error))
                {
                    Debug.Log(string.Format("Download Succeed: {0}", res.LocalPath));

                    loader.LoadAudioClip(_fileProtocol + res.LocalPath, completeCb, progressCb);
                }
                else
                {
                    completeCb?.Invoke(null);
                }
            },
            (progress) =>
            {
                progressCb?.Invoke((float)progress.Invoke());
            });
        }

        private string ConfigPath
        {
            get
            {
                string path = "";
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        path = string.Format("{0}/AnimalModule/ShaderConfig_release.ini", Application.streamingAssetsPath);
                        break;

                    case RuntimePlatform.IPhonePlayer:
                        path = string.Format("file://{0}/Raw/AnimalModule/ShaderConfig_release.ini", Application.dataPath);
                        break;

                    default:
                        path = string.Format("file:///{0}/AnimalModule/ShaderConfig_release.ini", Application.streamingAssetsPath);
                        break;
                }
                return path;
            }
        }

        private IEnumerator LoadShaderConfig(Action<AsyncResult> completeCb)
        {
            var configPath = ConfigPath;

            // The local file does not hold the config itself; its whole text is used as the
            // resource id of the real config, which is then downloaded.
            using (WWW www = new WWW(configPath))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.text);

                    // No trimming is done, so any whitespace or newline in the file becomes part
                    // of the id passed to the download and to Init.
                    var shaderResConfigId = www.text;

                    //下载文件
                    var downloadModel = new DownloadModel(shaderResConfigId, LODValue.LOD2, ResStyle.Source, FileCategory.Media, true) { LanbeTecCategory = "CONFIG_FILE" };
                    ResFactory.Instance.GetAssetFile(downloadModel, (DownloadData result) =>
                    {
                        if (string.IsNullOrEmpty(result.Error))
                        {
                            Debug.Log("Shader资源配置文件下载成功");

                            // Init runs before the success callback so that the next sequence step
                            // can look up GUIDs; if LoadFromXml or ReadAllText throws, completeCb
                            // is not reached.
                            var config = ShaderResourceConfig.LoadFromXml(File.ReadAllText(result.LocalPath));
                            ShaderLoader.Instance.Init(shaderResConfigId, config);

                            completeCb?.Invoke(AsyncResult.Success);
                        }
                        else
                        {
                            completeCb?.Invoke(AsyncResult.GetFailed("Shader资源配置文件下载失败 : " + result.Error));
                        }
                    });
                }
                else
                {
                    // A failure to read the local file is reported as a failed result without
                    // attempting any download.
                    completeCb?.Invoke(AsyncResult.GetFailed("Shader配置文件获取失败 : " + www.error));
                }
            }
        }
    }
}
