/*
 * Turns one obj element of a scene description into a scene node and recursively builds its
 * children. The constructor reads type and guid, creates the node through the scene, and hooks the
 * node's finish and progress events to SceneFactory with the shared LoadSceneData. Read starts the
 * node's load from its buildParam. Once the node has an object, OnSelfLoadFinished applies the
 * element's name, instance data, active state and components, then creates readers for child obj
 * elements, parenting their objects before calling Read on them. Top-level Link3DP and Copy3DP
 * elements act as holders and are not loaded themselves.
 */
using System.Xml;
using UnityEngine;

namespace SceneMgr
{
    /// <summary>
    /// 节点数据读取
    /// </summary>
    class XmlSceneNodeDataReader
    {
        /// <summary>
        /// 场景节点
        /// </summary>
        public SceneNode Node;

        /// <summary>
        /// xml元素
        /// </summary>
        private XmlElement element;

        /// <summary>
        /// 场景
        /// </summary>
        private RootNode scene;

        /// <summary>
        /// 是否是根节点
        /// </summary>
        private bool isRoot;

        /// <summary>
        /// 加载场景数据
        /// </summary>
        private SceneFactory.LoadSceneData loadSceneData;

        //是否是制作模式
        private bool isMode;

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="element">xml元素</param>
        /// <param name="loadSceneData">加载等级</param>
        /// <param name="isRoot">是否是根节点</param>
        public XmlSceneNodeDataReader(XmlElement element, SceneFactory.LoadSceneData loadSceneData, bool isRoot = false)
        {
            //记录xml元素
            this.element = element;
            //记录场景
            this.scene = loadSceneData.scene;
            //记录场景数据
            this.loadSceneData = loadSceneData;

            // An element with no type attribute becomes Unknown, which SceneNodeFactory maps to
            // CustomTypeNode.
            SceneNodeType nodeType = SceneNodeType.Unknown;
            if (element.HasAttribute("type"))
            {
                nodeType = SceneUtil.String2SceneNodeType(element.GetAttribute("type"));
            }

            // The isRoot field is true only for a top-level element of type Link3DP or Copy3DP;
            // Read then skips loading that node.
            if (isRoot)
            {
                if (nodeType == SceneNodeType.Link3DP || nodeType == SceneNodeType.Copy3DP)
                {
                    this.isRoot = isRoot;
                }
            }
            // isMode marks a top-level element of any other type. Only for it are child guids
            // recorded in childrenIDs.
            if (isRoot && nodeType != SceneNodeType.Link3DP && nodeType != SceneNodeType.Copy3DP)
            {
                isMode = true;
            }
            //获取场景节点GUID
            string guid = "";
            // In a Copy3DP scene the saved guid is ignored and an empty guid is passed on instead.
            if (element.HasAttribute("guid") && loadSceneData.scene.Type != SceneNodeType.Copy3DP)
            {
                guid = element.GetAttribute("guid");
            }

            //创建场景节点
            Node = scene.CreateSceneNode(nodeType, guid, null, !isRoot);

            //本模块加载完毕
            Node.LoadFinished += (node, isSucess) => { SceneFactory.Instance.SceneNodeLoadFinished(node, isSucess, loadSceneData); };
            //更新进度条
            Node.ProgressUpdated += (nodes) => { SceneFactory.Instance.SceneNodeProgressUpdated(nodes, loadSceneData); };
        }

        /// <summary>
        /// 读取场景节点
        /// </summary>
        public void Read()
        {
            //如果<scene>实现直接返回
            if (isRoot == true)
            {
                // A holder applies its element data and builds its children immediately, then
                // marks itself complete without loading anything.
                OnSelfLoadFinished(Node, true);
                Node.Progress = 1;
                Node.IsSuccess = true;
                return;
            }

            //制作时父节点通过BuildParam加载显示在操作界面是GUI形式所以要进行特殊处理
            string buildParam = "";
            if (element.HasAttribute("buildParam"))
            {
                buildParam = element.GetAttribute("buildParam");
            }
            // For most types, OnSelfLoadFinished is called right after Load. If Load has not
            // produced RealObject by then, it returns without applying anything. GUI and Link3DP
            // nodes instead apply their element data when the node raises LoadFinished.
            if (Node.Type != SceneNodeType.GUI && Node.Type != SceneNodeType.Link3DP && Node.Type != SceneNodeType.Copy3DP)
            {
                //由BuildParam加载场景节点
                Node.Load(buildParam, scene.mode);
                OnSelfLoadFinished(Node, true);
            }
            else
            {
                if (Node.Type != SceneNodeType.Copy3DP)
                {
                    // The handler is subscribed before Load, so a load that completes during the
                    // call still triggers it.
                    Node.LoadFinished += OnSelfLoadFinished;
                    //由BuildParam加载场景节点
                    Node.Load(buildParam, scene.mode);
                }
                else
                {
                    // A nested Copy3DP element is not loaded: only its buildParam is stored, its
                    // element data is applied, and it is marked successful.
                    Node.BuildParam = buildParam;
                    OnSelfLoadFinished(Node, true);
                    Node.IsSuccess = true;
                }
            }
        }

        /// <summary>
        /// 本节点加载完后执行的函数
        /// </summary>
        /// <param name="self">要加载的场景节点</param>
        /// <param name="isSuccess">本节点是否加载成功的标识</param>
        private void OnSelfLoadFinished(SceneNode self, bool isSuccess)
        {
            //本节点的实体加载未成功
            if (Node.RealObject == null)
            {
                // Without an object, everything below is skipped, including the component data and
                // the readers for child obj elements.
                return;
            }

            //设置名称
            if (element.HasAttribute("name"))
            {
                Node.RealObject.name = element.GetAttribute("name");
            }

            //场景节点的实例化数据
            if (element.HasAttribute("instData"))
            {
                // The instData attribute is passed to ACProperty for deserialization, while the
                // ACData attribute is stored in the node's instData field.
                Node.propertyData.ACProperty.InstDataDeserialization(element.GetAttribute("instData"));
            }

            //场景节点的实例化数据
            if (element.HasAttribute("ACData"))
            {
                Node.instData = element.GetAttribute("ACData");
            }

            //场景节点的实例化恢复数据
            if (element.HasAttribute("factoryInstData"))
            {
                Node.FactoryInstData = element.GetAttribute("factoryInstData");
            }

            //场景节点的制作实例化恢复数据
            if (element.HasAttribute("customInstData"))
            {
                Node.CustomInstData = element.GetAttribute("customInstData");
            }

            //设置节点激活状态
            if (element.HasAttribute("isActive"))
            {
                // The writer stores bool.ToString, so only the exact text "True" activates the
                // object; any other value deactivates it.
                if (element.GetAttribute("isActive") == "True")
                {
                    Node.RealObject.SetActive(true);
                }
                else
                {
                    Node.RealObject.SetActive(false);
                }
            }

            //遍历元素中的所有节点
            foreach (XmlElement childElement in element.ChildNodes)
            {
                //判断是否为构件元素
                if (childElement.Name == "comp")
                {
                    // Component types other than transform, lua and recttransform are ignored.
                    switch (childElement.GetAttribute("type"))
                    {
                        //判断是否为Transform构件元素
                        case "transform":
                            {
                                //读取Transform
                                new XmlTransformReader(childElement, self.RealObject);
                                break;
                            }

                        //判断是否为Lua脚本构件元素
                        case "lua":
                            {
                                //本地自带lua脚本节点
                                if (self.Type == SceneNodeType.Empty || self.Type == SceneNodeType.Camera)
                                {
                                    //实例化数据赋值
                                    Node.InstData = Node.instData;
                                    //读取Lua脚本
                                    new XmlLuaScriptReader(childElement, self.RealObject);
                                    //加载实例化数据
                                    self.propertyData.ACProperty.SetAllProertyData();
                                }
                                //外部手动添加的lua脚本
                                else
                                {
                                    self.luaScript = childElement.GetAttribute("src");
                                }
                                break;
                            }

                        //判断是否为RectTransform构件元素
                        case "recttransform":
                            {
                                //读取RectTransform
                                new XmlRectTransformReader(childElement, self.RealObject);
                                break;
                            }
                    }
                }

                //判断是否为场景节点元素
                if (childElement.Name == "obj")
                {
                    //读取场景节点实例化对象
                    XmlSceneNodeDataReader sceneNodeDataReader = new XmlSceneNodeDataReader(childElement, loadSceneData);

                    //判断是否是"根场景节点"
                    bool isRootHolder = sceneNodeDataReader.isRoot;
                    //判断是否是"根场景节点类型"
                    bool isSceneRootNode = sceneNodeDataReader.Node == loadSceneData.rootNode;
                    // Holders and the load's root node are not reparented. Children of the root
                    // node are parented under the root's object and registered against the scene's
                    // object; deeper children are registered against this node's object. Parenting
                    // happens before the child's Read, so its component data is applied with the
                    // parent already set.
                    if (!(isRootHolder || isSceneRootNode))
                    {
                        if (Node == loadSceneData.rootNode)
                        {
                            sceneNodeDataReader.Node.RealObject.transform.SetParent(Node.RealObject.transform);
                            scene.SetHierarchy(loadSceneData.scene.RealObject, sceneNodeDataReader.Node, true, false);
                        }
                        else
                        {
                            scene.SetHierarchy(Node.RealObject, sceneNodeDataReader.Node, true, true);
                        }

                        if (isMode)
                        {
                            // Only the top-level, non-3DP reader records its direct children's
                            // guids.
                            Node.childrenIDs.Add(sceneNodeDataReader.Node.Guid);
                        }
                    }

                    //读取场景节点
                    sceneNodeDataReader.Read();
                }

                //判断是否为级次化节点构件元素
                if (childElement.Name == "hierarchyitem")
                {
                    //节点的ID
                    string id = "";
                    //判断级次化节点构件元素是否有ID属性
                    if (childElement.HasAttribute("itemID"))
                    {
                        //获取节点ID
                        id = childElement.GetAttribute("itemID");
                        //通过查找级次化节点的对象
                        GameObject obj = Node.HierarchyRoot?.GetItem(id)?.RealObject;
                        // Looks up the item by itemID in the node's hierarchy data and applies the
                        // element's script to that object. A missing item logs a warning, and
                        // elements without itemID are skipped.
                        if (obj != null)
                        {
                            //设置脚本
                            new XmlLuaScriptReader(childElement, obj);
                        }
                        else
                        {
                            Logger.LogWarning(string.Format("无法根据层级节点的guid找到GameObject:{0}", id));
                        }
                    }
                }
            }
            //加载完成
            Node.LoadFinished -= OnSelfLoadFinished;
        }
    }
}
