/*
 * Builds a scene from an XML description and reports completion and progress through callbacks.
 * Load gets the XML from a resource download when buildParam is a valid GUID, from a file when it
 * names an existing path, or otherwise parses buildParam itself. Each route copies info entries
 * onto the RootNode passed as data and hands the root element to XmlSceneDataReader. One
 * LoadSceneData object, shared by every per-node reader, counts finished nodes. When the count
 * reaches the number of obj elements plus one, RootLoadFinished runs as a coroutine and passes the
 * root object to loadFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml;
using GarreLor;

namespace SceneMgr
{
    /// <summary>
    /// 场景工厂类
    /// </summary>
    class SceneFactory
    {
        #region 单例
        private static readonly object locker = new object();
        private static volatile SceneFactory instance = null;


        /// <summary>
        /// 单例
        /// </summary>
        public static SceneFactory Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer check from each
                // creating one. The volatile field keeps a partly published reference from being
                // read.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new SceneFactory();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// 生成本地AC场景
        /// </summary>
        /// <param name="buildParam">场景节点的全局唯一编码或者本地文件路径</param>
        /// <param name="loadFinished">场景加载完成时执行的回调函数</param>
        /// <param name="loadProgress">场景加载过程中更新进度时执行的回调函数</param>
        public void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data = null)
        {
            //声明一个根节点对象
            RootNode rootNode = null;
            //判断是否有数据
            if (data != null)
            {
                // data is expected to be the RootNode being filled; `as` yields null for any other
                // type.
                rootNode = data as RootNode;
            }

            //构件场景数据对象
            LoadSceneData loadSceneData = new LoadSceneData();
            // This LoadSceneData is later handed to every XmlSceneNodeDataReader, so all nodes
            // share one finish counter and one pair of callbacks.
            loadSceneData.loadFinished = loadFinished;
            loadSceneData.loadProgress = loadProgress;
            loadSceneData.scene = rootNode;
            rootNode.loadSceneData = loadSceneData;

            //判断数据是否为有效的GUID（即资源ID）则通过资源服务器进行资源的加载，（数据路径或3dp数据或其他）
            if (SceneUtil.IsValidGuid(buildParam))
            {
                // The download is tagged "CONFIG_FILE" and its progress is ignored. On a download
                // error only the root's IsSuccess is cleared; loadFinished is not called on this
                // path.
                ResFactory.Instance.GetAssetFile(buildParam, (downloadData) =>
    {
        //判断资源是否存在
        if (string.IsNullOrEmpty(downloadData.Error))
        {
            //获取资源的3dpz  
            XmlElement xmlElement = XmlFileRead(downloadData.LocalPath);

            //读取资源的guid以及name
            ReadInfos(xmlElement, rootNode);

            //读取场景数据
            XmlSceneDataReader(loadSceneData, xmlElement);
        }
        else
        {
            Logger.LogWarning("Load Failed!" + string.Format(" Type: {0}, ResID: {1}", rootNode.Type, rootNode.BuildParam));
            rootNode.IsSuccess = false;
        }
    }, (progress) =>
        {
            }, false, "CONFIG_FILE");
            }
            //资源id无效，则根据本地路径或者3dp数据进行资源加载
            else
            {
            //判断是否为路径下的3dp文件
            string path = buildParam;
                // A non-GUID buildParam that names an existing file is read from disk. If
                // XmlFileRead returns null, loadFinished(false, null) is called synchronously.
                if (File.Exists(path))
                {
                //根据路径读取3dp文件
                XmlElement xmlElement = XmlFileRead(path);
                    if (xmlElement != null)
                    {
                    //读取3dp数据
                    ReadInfos(xmlElement, rootNode);

                    //读取场景数据
                    XmlSceneDataReader(loadSceneData, xmlElement);
                    }
                //读取失败
                else
                    {
                        loadFinished(false, null);
                    }
                }
            //根据3dp数据进行加载
            else
                {
                //3dpz数据进行设置
                XmlDocument xmldoc = new XmlDocument();
                    // With no resolver, the parser does not fetch external DTDs or entities
                    // referenced by the text.
                    xmldoc.XmlResolver = null;
                    // On this path buildParam is the XML text itself; text that is not well-formed
                    // makes LoadXml throw.
                    xmldoc.LoadXml(buildParam);

                //判断数据是否读取成功
                if (xmldoc != null)
                    {
                        XmlElement xmlElement = xmldoc.DocumentElement;
                        if (xmlElement != null)
                        {
                        //3dpz数据进行设置
                        ReadInfos(xmlElement, rootNode);

                        //读取场景数据
                        XmlSceneDataReader(loadSceneData, xmlElement);
                        }
                    }
                //读取失败
                else
                    {
                        loadFinished(false, null);
                    }
                }
            }
        }

        /// <summary>
        /// 获取场景的资源ID
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>资源ID</returns>
        public string GetBuildParam(GameObject obj)
        {
            //查找场景根节点
            return SceneUtil.FindSceneNode(obj).BuildParam;
        }

        /// <summary>
        /// 获取所有依赖资源ID
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>依赖资源</returns>
        public List<string> GetDependResourceIDs(GameObject obj)
        {
            //查找场景根节点
            return SceneUtil.FindSceneNode(obj).GetAllChildDependResourceIDs();
        }

        #region 回调函数
        /// <summary>
        /// 场景节点加载完成后的执行函数
        /// </summary>
        /// <param name="sceneNode">场景节点</param>
        /// <param name="isSuccess">标识</param>
        /// <param name="loadSceneData">加载等级</param>
        internal void SceneNodeLoadFinished(SceneNode sceneNode, bool isSuccess, LoadSceneData loadSceneData = null)
        {
            //判断场景中是否存在场景节点
            if (!loadSceneData.scene.IsLoading ||
                !loadSceneData.scene.IsContainSceneNode(sceneNode.Guid))
            {
                // Reports are ignored from nodes that do not belong to a scene that is still
                // loading, unless the node is the root recorded for this load. This keeps stale
                // nodes from advancing the counter.
                if (sceneNode != loadSceneData.rootNode)  //是否是根节点
                {
                    return;
                }
            }

            //判断是否制作成功
            if (!isSuccess)
            {
                //销毁场景节点
                sceneNode.Unload();
            }

            //加载完成一个场景节点后加1
            loadSceneData.nodesReadAlready++;

            //判断场景节点数量加载完成完成
            if (loadSceneData.nodesReadAlready == loadSceneData.TotalNodesCount)
            {
                // Completion fires once every node, root included, has reported; failed nodes are
                // unloaded first but still count. Example: three obj elements give TotalNodesCount
                // 4, so the fourth accepted report triggers it. The root node's Lua script and
                // instance data are copied to the scene before the coroutine starts.
                loadSceneData.scene.luaScript = loadSceneData.rootNode.luaScript;
                loadSceneData.scene.instData = loadSceneData.rootNode.instData;

                //场景加载完成执行函数
                SceneManager.Instance.GO.GetComponent<SceneNodeTagComponent>().StartCoroutine(RootLoadFinished(loadSceneData));
            }
        }

        /// <summary>
        /// 场景加载完成
        /// </summary>
        /// <param name="loadSceneData">数据加载等级</param>
        /// <returns></returns>
        IEnumerator RootLoadFinished(LoadSceneData loadSceneData)
        {
            // Defers completion to the end of the current frame, so loadFinished never runs inside
            // the node callback that completed the count.
            yield return new WaitForEndOfFrame();

            // For a Copy3DP scene, each loaded node is moved from this scene into its
            // RootSceneNode and marked successful.
            if (loadSceneData.scene.Type == SceneNodeType.Copy3DP)
            {
                foreach (var node in loadSceneData.scene.SceneNodes)
                {
                    loadSceneData.scene.RemoveSceneNode(node);
                    loadSceneData.scene.RootSceneNode.AddSceneNode(node);
                    node.IsSuccess = true;
                }
            }

            loadSceneData.rootNode.ClearChilds();
            // The counter is reset to zero once the load has completed.
            loadSceneData.nodesReadAlready = 0;
            // Only roots that are not 3DP record their build parameter and type as the scene's
            // model values. XmlSceneNodeDataWriter later writes these in place of the scene's own.
            if (loadSceneData.rootNode.Type != SceneNodeType.Link3DP && loadSceneData.rootNode.Type != SceneNodeType.Copy3DP)
            {
                loadSceneData.scene.modelBuildParam = loadSceneData.rootNode.BuildParam;
                loadSceneData.scene.modelType = loadSceneData.rootNode.Type;
            }
            GameObject rootNodeObject = loadSceneData.rootNode.RealObject;
            loadSceneData.loadFinished(true, rootNodeObject);
        }

        /// <summary>
        /// 场景节点加载过程中执行的回调函数
        /// </summary>
        /// <param name="sceneNode">场景节点</param>
        /// <param name="loadSceneNode">加载等级</param>
        internal void SceneNodeProgressUpdated(SceneNode sceneNode, LoadSceneData loadSceneNode = null)
        {
            RootNode scene = loadSceneNode.scene;
            //判断是否正在加载
            if (!scene.IsLoading)
            {
                return;
            }

            //进度
            float totalProgress = 0;
            // Progress is recomputed from scratch as the sum of each node's progress divided by
            // TotalNodesCount. Example: four nodes at 1, 1, 0.5 and 0 give 0.625.
            foreach (SceneNode node in scene.SceneNodes)
            {
                totalProgress += node.Progress / loadSceneNode.TotalNodesCount;
            }

            //进度调用更新
            loadSceneNode.loadProgress(totalProgress);
        }
        #endregion

        /// <summary>
        /// XML场景数据读取
        /// </summary>
        /// <param name="loadSceneData">加载等级</param>
        /// <param name="xmlElement">xml元素</param>
        private void XmlSceneDataReader(LoadSceneData loadSceneData, XmlElement xmlElement)
        {
            //获取场景对象总数
            loadSceneData.TotalNodesCount = GetAllSceneNodeCount(xmlElement) + 1;
            //创建XML场景节点数据读取器
            XmlSceneNodeDataReader sceneNodeReader = new XmlSceneNodeDataReader(xmlElement, loadSceneData, true);
            //记录根节点
            loadSceneData.rootNode = sceneNodeReader.Node;

            //读取场景节点
            sceneNodeReader.Read();
        }

        /// <summary>
        /// Copies the key and content attributes of direct info and sequence children onto the root
        /// node; nested elements are not visited. A missing attribute yields an empty string from
        /// GetAttribute.
        /// </summary>
        private void ReadInfos(XmlElement xmlElement, RootNode rootNode)
        {
            foreach (var item in xmlElement.ChildNodes)
            {
                var node = item as XmlElement;
                if (node != null)
                {
                    if (node.Name == "info" || node.Name == "sequence")
                    {
                        string key = node.GetAttribute("key");
                        string content = node.GetAttribute("content");
                        rootNode.SetInfo(key, content);
                    }
                }
            }
        }

        /// <summary>
        /// 获取场景对象的数量
        /// </summary>
        /// <param name="xmlElement">xml元素</param>
        /// <param name="IsRoot">是否是场景根节点</param>
        /// <returns>场景对象数量</returns>
        private int GetAllSceneNodeCount(XmlElement xmlElement, bool IsRoot = true)
        {
            // Counts obj elements at every depth by recursion. Example: a root with two obj
            // children, one of which holds one more obj, gives 3, and XmlSceneDataReader adds 1
            // for the root.
            int count = 0;
            //判断元素是否为空
            if (xmlElement != null)
            {
                //遍历元素的所有子元素
                foreach (XmlElement node in xmlElement.ChildNodes)
                {
                    //判断是否是场景对象
                    if (node.Name == "obj")
                    {
                        //场景对象数量统计
                        count++;
                        //判断子场景数量
                        count += GetAllSceneNodeCount(node, false);
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// 读取XML文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>XMLElement根节点</returns>
        private XmlElement XmlFileRead(string fileName)
        {
            // Any exception during reading or parsing is logged and turned into a null result,
            // which Load treats as a failed read.
            try
            {
                XmlDocument doc = null;
                if (File.Exists(fileName))
                {
                    doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(fileName);
                }
                return doc.DocumentElement;
            }
            catch (Exception ex)
            {
                Debug.LogError("加载3dp失败:" + ex);
                return null;
            }
        }

        /// <summary>
        /// 加载场景数据
        /// </summary>
        internal class LoadSceneData
        {
            public Action<bool, GameObject> loadFinished;    //加载场景完成后调用的回调函数
            public Action<float> loadProgress;   //加载场景进度更新后调用的回调函数
            /// <summary>
            /// Incremented by each finish report that SceneNodeLoadFinished accepts, and compared
            /// with TotalNodesCount, which XmlSceneDataReader sets to the obj count plus one.
            /// </summary>
            public int nodesReadAlready;       //已加载完的场景节点数量
            public int TotalNodesCount;        //场景节点总数量
            /// <summary>
            /// The RootNode passed to Load as data, which receives infos and, on completion, the
            /// root node's script and model values.
            /// </summary>
            public RootNode scene;           //要生成的场景对象
            /// <summary>
            /// The node of the top-level reader. It is distinct from scene, and its RealObject is
            /// what loadFinished receives.
            /// </summary>
            public SceneNode rootNode;       //场景节点对象
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SceneFactory()
        {
        }
    }
}
