/*
 * Wraps a SceneNode behind a weak reference so upper layers can read its state, walk its
 * hierarchy, load, unload, save and edit its properties without keeping the node alive. Most
 * properties resolve the node again on every read through SceneUtil.GetSceneNode. Once the node is
 * gone they fall back to a fixed value such as null, an empty string, false, 0 or Unknown. Related
 * nodes such as the parent, the children and the scene root come back as descriptors looked up in
 * SceneNodeDescriptorPool by the node's hash code, so the pool must hold a descriptor for each of
 * them. The constructor and UpdateSceneNode subscribe to the node's load, progress and AC
 * property-change events and raise them again through this descriptor's own events.
 */
using System.Collections.Generic;
using CustomTypeInterface;
using ResTransfer;

namespace SceneMgr
{
    /// <summary>
    /// SceneNode描述类,用于上层引用下层对象的属性
    /// </summary>
    public class SceneNodeDescriptor
    {
        /// <summary>
        /// 属性类型
        /// </summary>
        [System.Flags]
        public enum PropertyType
        {
            /// <summary>
            /// AC属性
            /// </summary>
            AC,
            /// <summary>
            /// 工厂属性
            /// </summary>
            Factory = 0x1,
            /// <summary>
            /// 自定义属性
            /// </summary>
            Custom = 0x2,
            /// <summary>
            /// 默认属性
            /// </summary>
            Default = 0x3
        }

        /// <summary>
        /// Holds the node weakly so the descriptor does not keep it alive. It is only assigned in
        /// BindSceneNodeEvents, so it stays null if the constructor was given a null node. Reads of
        /// it go through SceneUtil.GetSceneNode.
        /// </summary>
        protected System.WeakReference sceneNode;
        
        /// <summary>
        /// Backing delegate for LoadFinishedEvent. OnSceneNodeLoadFinished invokes it when the
        /// bound node raises InternalLoadFinished.
        /// </summary>
        private SceneNodeLoadSaveEvent SceneNodeLoadFinishedHandler;
        /// <summary>
        /// 节点加载（保存）完成事件
        /// </summary>
        public event SceneNodeLoadSaveEvent LoadFinishedEvent
        {
            add { SceneNodeLoadFinishedHandler += value; }
            remove { SceneNodeLoadFinishedHandler -= value; }
        }

        /// <summary>
        /// Backing delegate for ProgressUpdatedEvent, invoked from OnSceneNodeProgressUpdated when
        /// the node raises ProgressUpdated.
        /// </summary>
        private SceneNodeProgressEvent SceneNodeProgressUpdatedHandler;
        /// <summary>
        /// 进度更新事件
        /// </summary>
        public event SceneNodeProgressEvent ProgressUpdatedEvent
        {
            add { SceneNodeProgressUpdatedHandler += value; }
            remove { SceneNodeProgressUpdatedHandler -= value; }
        }

        /// <summary>
        /// Backing delegate for PropertyChangedEvent, fed only by the bound node's
        /// ACProperty.InternalPropertyChanged.
        /// </summary>
        private SceneNodePropertyChangedEvent SceneNodePropertyChangedHandler;
        /// <summary>
        /// 属性刷新事件
        /// </summary>
        public event SceneNodePropertyChangedEvent PropertyChangedEvent
        {
            add { SceneNodePropertyChangedHandler += value; }
            remove { SceneNodePropertyChangedHandler -= value; }
        }

        /// <summary>
        /// SceneNode的全局唯一标识
        /// </summary>
        public string Guid
        {
            get
            {
                // Resolves the node twice, once for the check and once for the read. Returns null
                // when the node is gone, and GetHashCode below depends on that null.
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).Guid;
                }
                return null;
            }
        }

        /// <summary>
        /// 构建参数
        /// </summary>
        public string BuildParam
        {
            get
            {
                // Falls back to an empty string rather than null, unlike Guid.
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).BuildParam;
                }
                return "";
            }
        }
        /// <summary>
        /// SceneNode的加载模式
        /// </summary>
        public LoadMode Mode
        {
            get
            {
                // Falls back to LoadMode.Default when the node is gone.
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).mode;
                }
                return LoadMode.Default;
            }
        }

        /// <summary>
        /// SceneNode的表现层GameObject
        /// </summary>
        public UnityEngine.GameObject RealObject
        {
            get
            {
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).RealObject;
                }
                return null;
            }
        }

        /// <summary>
        /// 标识SceneNode是否加载中
        /// </summary>
        public bool IsLoading
        {
            get
            {
                // Falls back to false when the node is gone, so a vanished node reads as not
                // loading.
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).IsLoading;
                }
                return false;
            }
        }

        /// <summary>
        /// 加载进度，如果节点不存在则返回0
        /// </summary>
        public float Progress
        {
            get
            {
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).Progress;
                }
                return 0;
            }
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        public SceneNodeType Type
        {
            get
            {
                // Falls back to SceneNodeType.Unknown when the node is gone.
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).Type;
                }
                return SceneNodeType.Unknown;
            }
        }

        /// <summary>
        /// 节点原始类型
        /// </summary>
        public string RawType
        {
            get
            {
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).RawType;
                }
                return "";
            }
        }

        /// <summary>
        /// 是否为场景的最顶层节点
        /// </summary>
        public bool IsScene
        {
            // Only derived types can set this, and nothing in this class assigns it, so it reads
            // false unless a subclass sets it.
            get;
            protected set;
        }
         
        /// <summary>
        /// 顶层场景节点
        /// </summary>
        public SceneDescriptor SceneRoot
        {
            get
            {
                // Requires a parent, so a top-level node gets null even though it is itself a
                // root. The descriptor is looked up by the RootSceneNode's hash code and cast with
                // as, so a pooled descriptor that is not a SceneDescriptor also gives null.
                if (SceneUtil.GetSceneNode(sceneNode) != null && SceneUtil.GetSceneNode(sceneNode).Parent != null)
                {
                    return SceneNodeDescriptorPool.Instance.GetSceneNodeDescriptor(SceneUtil.GetSceneNode(sceneNode).RootSceneNode.GetHashCode()) as SceneDescriptor;
                }
                return null;
            }
        }

        /// <summary>
        /// 所属场景
        /// </summary>
        public Scene Scene
        {
            get
            {
                if (SceneUtil.GetSceneNode(sceneNode) != null && SceneUtil.GetSceneNode(sceneNode).Parent != null)
                {
                    var rootSceneNode = SceneUtil.GetSceneNode(sceneNode).RootSceneNode;
                    // A node's RootSceneNode may be a root that is not a scene root, for example a
                    // nested 3dp. The loop climbs root by root until IsSceneRoot holds.
                    while (!rootSceneNode.IsSceneRoot)
                    {
                        rootSceneNode = rootSceneNode.RootSceneNode;
                    }
                    
                    // Matches the scene root by reference against SceneManager's scene list and
                    // returns null if no registered scene owns it.
                    var sceneList = SceneManager.Instance.Scenes;
                    for (int i = 0; i < sceneList.Count; i++)
                    {
                        if (sceneList[i].RootSceneNode == rootSceneNode)
                        {
                            return sceneList[i];
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        public SceneNodeDescriptor Parent
        {
            get
            {
                // Same parent requirement as SceneRoot. The parent's descriptor is found in the
                // pool by the parent node's hash code.
                if (SceneUtil.GetSceneNode(sceneNode) != null && SceneUtil.GetSceneNode(sceneNode).Parent != null)
                {
                    return SceneNodeDescriptorPool.Instance.GetSceneNodeDescriptor(SceneUtil.GetSceneNode(sceneNode).Parent.GetHashCode());
                }
                return null;
            }
        }

        /// <summary>
        /// 子节点
        /// </summary>
        public List<SceneNodeDescriptor> Children
        {
            get
            {
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    // Builds a new list on each call, holding one pooled descriptor per child in
                    // the node's own order. Adding to or removing from the returned list leaves
                    // the node's children as they are.
                    List<SceneNodeDescriptor> children = new List<SceneNodeDescriptor>();
                    List<SceneNode> childSceneNodes = SceneUtil.GetSceneNode(sceneNode).Children;
                    for (int i = 0; i < childSceneNodes.Count; i++)
                    {
                        children.Add(SceneNodeDescriptorPool.Instance.GetSceneNodeDescriptor(childSceneNodes[i].GetHashCode()));
                    }
                    return children;
                }
                // Null, not an empty list, when the node is gone; Load and Unload with isRecursive
                // then visit no children.
                return null;
            }
        }

        /// <summary>
        /// 通过Guid获取子节点描述符
        /// </summary>
        public SceneNodeDescriptor GetChildSceneNode(string guid)
        {
            // Searches only direct children, comparing Guid with ==, and returns the first match.
            // Returns null both when no child matches and when this node is gone.
            if (SceneUtil.GetSceneNode(sceneNode) != null)
            {
                var children = SceneUtil.GetSceneNode(sceneNode).Children;
                for (int i = 0; i < children.Count; i++)
                {
                    if (children[i].Guid == guid)
                    {
                        return SceneNodeDescriptorPool.Instance.GetSceneNodeDescriptor(children[i].GetHashCode());
                    }
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// 域模型树的根节点
        /// </summary>
        public IHierarchy HierarchyRoot
        {
            get 
            {
                if (SceneUtil.GetSceneNode(sceneNode) != null)
                {
                    return SceneUtil.GetSceneNode(sceneNode).HierarchyRoot;
                }
                return null;
            }
        }

        /// <summary>
        /// 对应的真实SceneNode
        /// </summary>
        internal SceneNode SceneNode
        {
            get { return SceneUtil.GetSceneNode(sceneNode); }
        }
        
        /// <summary>
        /// Two descriptors are equal when they resolve to the same SceneNode instance, not by
        /// descriptor identity or by Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null 
                && obj is SceneNodeDescriptor 
                && SceneUtil.GetSceneNode((obj as SceneNodeDescriptor).sceneNode) == SceneUtil.GetSceneNode(sceneNode))
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes by Guid, which is null when the node is gone, and then 0 is returned.
            string guid = Guid;
            return guid != null ? guid.GetHashCode() : 0;
        }

        /// <summary>
        /// 节点另存
        /// </summary>
        public void SaveAs(ResourceInfoData resData, LoadSaveSceneEvent saveFinished = null)
        {
            // Saving always goes through the owning scene's root node, passing this node as the
            // last argument. The callback turns the node-level result into a scene-level one by
            // reporting the Scene property. Scene is read without a check, so the node needs a
            // parent chain leading to a registered scene. With null resData the callback is called
            // at once with (null, false).
            if (resData != null)
            {
                Scene.RootSceneNode.SaveAs(resData, (SceneNode node,bool isSuccess)=> {
                    if (saveFinished != null)
                        saveFinished(Scene, isSuccess);
                }, SceneNode);
            }
            else if (saveFinished != null)
            {
                saveFinished(null,false);
            }
        }

        public void SaveToLocalFile(string fileName)
        {
            // Null and empty names are ignored. Any exception from the save, including one from a
            // null Scene, is logged through Debug.Log instead of being thrown.
            if (fileName != null && !string.IsNullOrEmpty(fileName))
            {
                try
                {
                    Scene.RootSceneNode.SaveToLocalFile(fileName, SceneNode, true);
                }
                catch (System.Exception ex)
                {
                    UnityEngine.Debug.Log(ex);
                }
            }

        }


        /// <summary>
        /// 重置属性值
        /// </summary>
        [System.Obsolete(@"此方法已弃用", false)]
        public void ResetProperty()
        {
            (SceneUtil.GetSceneNode(sceneNode).propertyData.ACProperty as ACProperty).SetAllProertyData();
        }

        /// <summary>
        /// 加载节点（如果为场景则加载整个场景）
        /// </summary>
        /// <param name="isRecursive">是否递归加载</param>
        public void Load(bool isRecursive = false)
        {
            // The node's own Load runs before any child is visited. With isRecursive the tree is
            // therefore loaded in pre-order, and each child is reached through its pooled
            // descriptor.
            SceneNode node = SceneUtil.GetSceneNode(sceneNode);
            if (node != null)
            {
                node.Load();
            }

            // The recursion runs even when this node is gone, and then Children is null and no
            // child is visited.
            if (isRecursive)
            {
                List<SceneNodeDescriptor> children = Children;
                for (int i = 0; children != null && i < children.Count; ++i)
                {
                    children[i].Load(isRecursive);
                }
            }
        }

        /// <summary>
        /// 卸载节点（如果为场景则卸载整个场景）
        /// </summary>
        /// <param name="isRecursive">是否递归卸载</param>
        public void Unload(bool isRecursive = false)
        {
            // Mirrors Load: this node is unloaded first, then each child in order when isRecursive
            // is set.
            SceneNode node = SceneUtil.GetSceneNode(sceneNode);
            if (node != null)
            {
                node.Unload();
            }

            if (isRecursive)
            {
                List<SceneNodeDescriptor> children = Children;
                for (int i = 0; children != null && i < children.Count; ++i)
                {
                    children[i].Unload(isRecursive);
                }
            }
        }

        #region 属性相关接口
        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <param name="type">属性类型(细分AC属性，工厂属性，自定义插件属性。目前Host里接口屏蔽，上层只能获取和设置AC属性)</param>
        public object GetProperty(string propertyName, PropertyType type = PropertyType.Default)
        {
            // Forwards to the node's property data with no check, so the node must still be alive.
            // The default type Default is 0x3, which equals Factory | Custom in this flags enum,
            // while AC is 0.
            return SceneUtil.GetSceneNode(sceneNode).propertyData.GetProperty(propertyName, type);
        }

        /// <summary>
        /// Builds the key as className + "." + propertyName. For example "Light" and "Range" give
        /// "Light.Range". Unlike the one-name overload, this one defaults to AC.
        /// </summary>
        public object GetProperty(string className, string propertyName, PropertyType type = PropertyType.AC)
        {
            string strProperyName;
            strProperyName = className + "." + propertyName;
            return SceneUtil.GetSceneNode(sceneNode).propertyData.GetProperty(strProperyName, type);
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <param name="value">属性值</param>
        /// <param name="type">属性类型(细分AC属性，工厂属性，自定义插件属性。目前Host里接口屏蔽，上层只能获取和设置AC属性)</param>
        public bool SetProperty(string propertyName, object value, PropertyType type = PropertyType.Default)
        {
            // Returns whatever the property data reports. Like GetProperty, it needs the node to
            // be alive.
            return SceneUtil.GetSceneNode(sceneNode).propertyData.SetProperty(propertyName, value, type);
        }

        /// <summary>
        /// Uses the same "className.propertyName" key and the same AC default as the matching
        /// GetProperty overload.
        /// </summary>
        public bool SetProperty(string className, string propertyName, object value, PropertyType type = PropertyType.AC)
        {
            string strProperyName;
            strProperyName = className + "." + propertyName;
            return SceneUtil.GetSceneNode(sceneNode).propertyData.SetProperty(strProperyName, value, type);
        }
        #endregion

        /// <summary>
        /// Binding also stores the weak reference. A descriptor built with a null node therefore
        /// has no node, and a warning is logged.
        /// </summary>
        internal SceneNodeDescriptor(SceneNode sceneNode)
        {
            BindSceneNodeEvents(sceneNode);
        }

        /// <summary>
        /// Rebinds only when the node instance has changed. The handlers are removed from the old
        /// node before they are added to the new one, so each node carries this descriptor's
        /// handlers at most once. Passing the same node does nothing.
        /// </summary>
        internal virtual void UpdateSceneNode(SceneNode sceneNode)
        {
            var orignalSceneNode = SceneUtil.GetSceneNode(this.sceneNode);
            if (orignalSceneNode != sceneNode)
            {
                RemoveSceneNodeEvents(orignalSceneNode);
                BindSceneNodeEvents(sceneNode);
            }
        }

        /// <summary>
        /// The node is mapped back to its pooled descriptor by hash code before subscribers see it,
        /// so listeners get a descriptor and not the raw SceneNode.
        /// </summary>
        private void OnSceneNodeLoadFinished(SceneNode sceneNode, bool isSuccess)
        {
            if (SceneNodeLoadFinishedHandler != null)
            {
                SceneNodeLoadFinishedHandler(SceneNodeDescriptorPool.Instance.GetSceneNodeDescriptor(sceneNode.GetHashCode()), isSuccess);
            }
        }

        private void OnSceneNodeProgressUpdated(SceneNode sceneNode)
        {
            if (SceneNodeProgressUpdatedHandler != null)
            {
                SceneNodeProgressUpdatedHandler(SceneNodeDescriptorPool.Instance.GetSceneNodeDescriptor(sceneNode.GetHashCode()));
            }
        }

        /// <summary>
        /// The property name and value are passed on unchanged. No descriptor is attached to them.
        /// </summary>
        private void OnSceneNodePropertyChanged(string propertyName, object value)
        {
            if (SceneNodePropertyChangedHandler != null)
            {
                SceneNodePropertyChangedHandler(propertyName, value);
            }
        }

        private void BindSceneNodeEvents(SceneNode sceneNode)
        {
            if (sceneNode != null)
            {
                // The weak reference is replaced before the handlers are added. For property
                // changes, only the ACProperty's InternalPropertyChanged is subscribed, and the
                // cast assumes propertyData.ACProperty is an ACProperty.
                this.sceneNode = new System.WeakReference(sceneNode);
                sceneNode.InternalLoadFinished += OnSceneNodeLoadFinished;
                sceneNode.ProgressUpdated += OnSceneNodeProgressUpdated;
                (sceneNode.propertyData.ACProperty as ACProperty).InternalPropertyChanged += OnSceneNodePropertyChanged;
            }
            else
            {
                Logger.LogWarning(string.Format("SceneNode of SceneNodeDescriptor : {0} is null!", Guid));
            }
        }

        private void RemoveSceneNodeEvents(SceneNode node)
        {
            if (node != null)
            {
                node.InternalLoadFinished -= OnSceneNodeLoadFinished;
                node.ProgressUpdated -= OnSceneNodeProgressUpdated;
                // Unlike binding, the property-data chain is checked for null here. Unsubscribing
                // from a node whose property data is already cleared therefore does not throw.
                if (node.propertyData != null && node.propertyData.ACProperty != null)
                {
                    (node.propertyData.ACProperty as ACProperty).InternalPropertyChanged -= OnSceneNodePropertyChanged;
                }
            }
        }
    }
}
