/*
 * Loads a scene node whose content comes from a pluggable custom-type factory. When no factory is
 * registered for the node type, it first downloads the resource named by buildParam and picks a
 * handler from the downloaded file name. Files ending in .3dp or .3dpe are handed off to a
 * replacement Link3DP or Copy3DP node. Any other file selects a factory by name and then follows
 * the normal factory path. Progress is split into a download share weighted by downloadAssetWeight
 * and a factory share that fills the rest, so the download callbacks and the factory callback
 * together drive Progress from 0 to 1.
 */
using System;
using System.Collections.Generic;
using CustomTypeInterface;
using UnityEngine;
using GarreLor;

namespace SceneMgr
{
    class CustomTypeNode : SceneNode
    {
        /// <summary>
        /// Set in the constructor from the node type and replaced in LoadUnknowCustomType after a
        /// lookup by file name. While it is null, ProtectedLoad takes the download-and-detect path.
        /// </summary>
        private FactoryInfo factory; //工厂信息
        /// <summary>
        /// Set only on the download path, from an .assetbundle suffix. When it is true, a
        /// successful load retypes the node by whether the loaded object is named "SceneRoot".
        /// </summary>
        private bool isAssetBundle;  //是否为assetBundle
        /// <summary>
        /// The download's contribution to Progress, already scaled by the weight, so it ranges from
        /// 0 to downloadAssetWeight.
        /// </summary>
        private float downloadAssetProgress;   //下载资源进度
        /// <summary>
        /// The share of total progress given to the download; the factory load fills the remaining
        /// 1 - weight. With 0.5, a finished download (0.5) plus factory progress 0.4 gives 0.5 +
        /// 0.5 * 0.4 = 0.7.
        /// </summary>
        private float downloadAssetWeight = 0.5f;  //下载资源权重
        /// <summary>
        /// The ID returned by ResFactory when a download starts. It stays empty if none was
        /// started, and Unload uses it to stop the download.
        /// </summary>
        private string downloadID = "";

        /// <summary>
        /// 获取恢复数据
        /// </summary>
        /// <returns></returns>
        public override string GetFactoryBuildParam()
        {
            // The factory is asked for a fresh parameter only for a Control-mode node that has an
            // object and has loaded successfully. In every other case, and when the factory
            // returns null, the stored BuildParam is returned unchanged.
            if (factory != null && mode == LoadMode.Control && RealObject != null && IsSuccess)
            {
                //判断父物体实体是否在场景中
                string factoryBuildParam = factory.CustomTypeFactory.GetBuildParam(RealObject);
                if (factoryBuildParam != null)
                {
                    // The value is cached in BuildParam, so later reads and
                    // XmlSceneNodeDataWriter, which also assigns the result back, see the
                    // factory's latest state.
                    BuildParam = factoryBuildParam;
                    return BuildParam;
                }
                else
                {
                    return BuildParam;
                }
            }
            return BuildParam;
        }

        /// <summary>
        /// 级次化数据
        /// </summary>
        public override IHierarchy HierarchyRoot => factory?.HierarchyRoot;

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="type">场景节点类型</param>
        public CustomTypeNode(SceneNodeType type)
            : base(type)
        {
            //通过工厂类的节点类型获取工厂信息
            factory = CustomTypeLoader.Instance.FindFactory(Type);
        }

        /// <summary>
        /// 获取所有依赖资源
        /// </summary>
        /// <returns></returns>
        public override List<string> GetDependResourceIDs()
        {
            //依赖资源
            return factory?.CustomTypeFactory.GetDependResourceIDs(RealObject);
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public override void Unload()
        {
            if (mode != LoadMode.Memory)
            {
                // Copies the current BuildParam into the buildParam field, which
                // LoadSceneNodeByFactory and LoadUnknowCustomType pass on, so a reload starts from
                // the latest parameter. Memory mode keeps the field as it was.
                buildParam = BuildParam;
            }

            if (!string.IsNullOrEmpty(downloadID))
            {
                // Stops the resource download recorded by GetFileNameByResId, if one was started.
                ResFactory.Instance.StopDownloadTask(downloadID);
            }
            base.Unload();
        }

        /// <summary>
        /// 加载
        /// </summary>
        protected override void ProtectedLoad(object data = null)
        {
            //判断工厂类是否为空
            if (factory != null)
            {
                //加载场景节点
                LoadSceneNodeByFactory(data);
            }
            else
            {
                //加载未知类型自定义类型
                LoadUnknowCustomType(data);
            }
        }

        /// <summary>
        /// 加载工厂类完成后执行的函数
        /// </summary>
        /// <param name="isSuccess">是否加载成功的标识</param>
        /// <param name="obj">实体</param>
        private void OnLoadCustomTypeFinished(bool isSuccess, GameObject obj)
        {
            // On success there are three cases. If RealObject is null, the loaded object is
            // destroyed. In Memory mode, the existing RealObject takes the loaded object's name
            // and, if present, a RectTransform, and the loaded object is destroyed. Otherwise the
            // loaded object becomes RealObject. IsSuccess is assigned last, after RealObject has
            // its final value.
            if (isSuccess)
            {
                //判断是否为assetBundle
                if (isAssetBundle)
                {
                    //判断实体的名字是否匹配自定义类型
                    Type = obj.name.Equals("SceneRoot") ? SceneNodeType.AssetBundleSceneHolder : SceneNodeType.AssetBundleObjectHolder;
                }

                //判断原来的实体是否为空
                if (RealObject == null)
                {
                    //销毁实体
                    UnityEngine.Object.Destroy(obj);
                }
                else
                {
                    //判断是否是内存模式
                    if (mode == LoadMode.Memory)
                    {
                        //原始实体名字赋值
                        RealObject.name = obj.name;

                        //判断实体是否有RectTransform组件
                        if (obj.GetComponent<RectTransform>() != null)
                        {
                            //添加组件
                            RealObject.AddComponent<RectTransform>();
                        }
                        //销毁实体
                        UnityEngine.Object.Destroy(obj);
                    }
                    else
                    {
                        //实体
                        RealObject = obj;
                    }
                }
                //日志打印
                Logger.Log(string.Format("CustomTypeFactory load success! FactoryInfo:{0}", factory.ToString()));
            }
            else
            {
                //日志打印
                Logger.LogWarning(string.Format("CustomTypeFactory load failed! FactoryInfo:{0}", factory.ToString()));
            }
            //设置加载成功表示
            IsSuccess = isSuccess;
        }

        /// <summary>
        /// 加载工厂类更新进度后的执行函数
        /// </summary>
        /// <param name="progress">进度</param>
        private void OnCustomTypeProgressUpdated(float progress)
        {
            // Progress reports that arrive after the node has succeeded leave Progress untouched.
            if (IsSuccess)
            {
                return;
            }
            // Example: after a finished download, downloadAssetProgress is 0.5, and factory
            // progress 0.6 gives 0.5 + 0.5 * 0.6 = 0.8. On the direct factory path no download
            // runs and downloadAssetProgress stays 0, so this callback alone reaches at most 0.5.
            Progress = downloadAssetProgress + (1 - downloadAssetWeight) * progress;
        }

        /// <summary>
        /// 下载资源文件完成后执行函数
        /// </summary>
        private void OnDownloadAssetFileFinished()
        {
            // Reports the download as complete: the download share becomes the full weight (0.5)
            // and Progress is set to it.
            OnDownloadAssetFileProgressUpdated(1);
        }

        /// <summary>
        /// 下载资源文件更新进度后执行的函数
        /// </summary>
        /// <param name="progress">进度</param>
        private void OnDownloadAssetFileProgressUpdated(float progress)
        {
            // Maps raw download progress from 0..1 onto 0..weight; for example, 0.4 becomes 0.2.
            // Progress is overwritten, not added to.
            downloadAssetProgress = downloadAssetWeight * progress;

            Progress = downloadAssetProgress;
        }

        /// <summary>
        /// 通过ResId获取文件名称
        /// </summary>
        /// <param name="resId">资源ID</param>
        /// <param name="finished">完成函数(文件名)</param>
        private void GetFileNameByResId(string resId, Action<string> finished)
        {
            //资源名
            string fileName = string.Empty;
            // The completion callback extracts a file name only when there is no error and
            // LocalPath is non-empty; otherwise the name stays empty. It always marks the download
            // complete and invokes finished, even on failure. The progress callback receives a
            // delegate that is invoked to read the current value.
            this.downloadID = ResFactory.Instance.GetAssetFile(resId,
                (downloadData) => {
                    //判断资源是都存在
                    if (string.IsNullOrEmpty(downloadData.Error) && !string.IsNullOrEmpty(downloadData.LocalPath))
                    {
                        //获取资源名称  
                        fileName = System.IO.Path.GetFileName(downloadData.LocalPath);
                    }
                    else
                    {
                        // After a failure, fileName stays empty and the continuation still runs.
                        // LoadUnknowCustomType then looks up a factory with an empty name.
                        Logger.LogWarning(String.Format("Download Resource Failed : {0},\r\n ErrorMessage:{1}", resId, downloadData.Error));
                    }

                    // Marks the download complete before the continuation starts, so the factory
                    // stage adds to the full download share.
                    OnDownloadAssetFileFinished();

                    //判断是否完成 
                    finished?.Invoke(fileName);
                },  //下载 释放
                (downloadProgress) => { OnDownloadAssetFileProgressUpdated((float)downloadProgress.Invoke()); },  //进度条
                false, String.Empty);
        }

        /// <summary>
        /// 通过工厂类加载场景节点
        /// </summary>
        /// <param name="data">暂时保留参数</param>
        private void LoadSceneNodeByFactory(object data)
        {
            // Without a factory object the load fails at once. In Control mode the factory loads
            // asynchronously and reports through OnLoadCustomTypeFinished. In Memory mode success
            // is set with no factory call and RealObject left as it is. Any other mode leaves
            // IsSuccess unchanged.
            if (factory?.CustomTypeFactory != null)
            {
                //判断是否为显示模式
                if (mode == LoadMode.Control)
                {
                    //通过工厂类加载文件
                    factory.CustomTypeFactory.Load(buildParam,
                        (isSuccessed, go) => { OnLoadCustomTypeFinished(isSuccessed, go); },  //资源调用释放
                        OnCustomTypeProgressUpdated,  //更新进度条
                        data);
                }
                else if (mode == LoadMode.Memory)
                {
                    //设置加载成功这次
                    IsSuccess = true;
                }
            }
            else
            {
                // Also reached when the file-name lookup in LoadUnknowCustomType found no factory.
                IsSuccess = false;
            }
        }

        /// <summary>
        /// 加载未知自定义类型
        /// </summary>
        private void LoadUnknowCustomType(object data)
        {
            //通过ResId获取文件名称
            GetFileNameByResId(buildParam, (fileName) =>
            {
                // The suffix checks run in order. A .3dp name gives Link3DP and a .3dpe name gives
                // Copy3DP, and both return before any factory lookup. Because ".3dpe" does not end
                // with ".3dp", the two cases never overlap.
                Logger.Log(String.Format("Downloaded file extension:{0}", fileName));

                //判断资源名是否3dp结尾
                if (fileName.EndsWith(".3dp", StringComparison.OrdinalIgnoreCase))
                {
                    //已外部3DP文件加载资源
                    LoadAs3DP(SceneNodeType.Link3DP, buildParam, data);
                    //完成
                    return;
                }

                //判断资源名是否3dpe结尾
                if (fileName.EndsWith(".3dpe", StringComparison.OrdinalIgnoreCase))
                {
                    //已外部作为拷贝文件加载3DP资源
                    LoadAs3DP(SceneNodeType.Copy3DP, buildParam, data);
                    //完成
                    return;
                }

                //判断是否是AssetBundle文件
                isAssetBundle = fileName.EndsWith(".assetbundle", StringComparison.OrdinalIgnoreCase);

                //查找工厂类
                factory = CustomTypeLoader.Instance.FindFactory(fileName);
                // Only a factory with a non-empty Type string retypes the node. A name that is a
                // SceneNodeType member, such as "PDF", sets that type; any other name, such as
                // "Foo", gives Unknown while rawType keeps "Foo". With no factory found, Type is
                // unchanged and the following load fails.
                if (factory != null && !string.IsNullOrEmpty(factory.Type))
                {
                    //判断资源是否为未知类型
                    Type = SceneNodeType.Unknown;
                    // Enum.IsDefined with a string is case-sensitive, so a factory type must match
                    // the member name exactly to be parsed.
                    if (Enum.IsDefined(typeof(SceneNodeType), factory.Type))
                    {
                        Type = (SceneNodeType)Enum.Parse(typeof(SceneNodeType), factory.Type);
                    }
                    //主要是Type有可能是unknown  unknown下FactoryInstData无法恢复数据，所以采用rawType
                    rawType = factory.Type;
                }
                //通过工厂类加载文件
                LoadSceneNodeByFactory(data);
            });
        }

        /// <summary>
        /// 作为3DP文件进行加载
        /// </summary>
        /// <param name="type">场景类型</param>
        /// <param name="filePath">文件路径</param>
        /// <param name="data">额外数据 ，参照UnityScene</param>
        private void LoadAs3DP(SceneNodeType type, string filePath, object data = null)
        {
            // This node is replaced in its root by a new node of the given type with the same
            // Guid. The new node is registered with the descriptor pool and loaded with this
            // node's buildParam, mode, and finish and progress callbacks, so listeners of this
            // node receive the replacement's results.
            SceneNode node = this.RootSceneNode.ReplaceSceneNode(this.Guid, type);
            SceneNodeDescriptorPool.Instance.AddSceneNodeDescriptor(node);
            node.Load(this.buildParam,this.mode,this.LoadFinishedCallback,this.ProgressUpdatedCallback);
        }
    }
}
