/*
 * Wraps the GUISceneManager package and scene API behind one SceneManager facade that older
 * callers use with GameObjects, guid strings and the older SceneNodeType enum. The facade adopts a
 * package instance from GUISceneManager.SceneManager and follows that package's default scene.
 * Each time the default scene changes, it moves its handlers from the old scene to the new one and
 * re-raises those events in the older shapes. Most obsolete methods forward to the current default
 * scene, while lookups by GameObject go through the package instance. SceneNodeDescriptor gives
 * callers a snapshot of a node that holds the node only weakly, and SceneNodeTypeConverter maps
 * type strings and enums between the two APIs.
 */
using System;
using System.Collections.Generic;
using GUISceneManager;

namespace GUIScene
{
    /// <summary>
    /// There is one process-wide instance, built lazily through Instance. Its state is the current
    /// package instance, that package's default scene and the root descriptor of that scene.
    /// </summary>
    public class SceneManager
    {
        public delegate void LoadSceneNodeFinishedEventHandle(UnityEngine.GameObject go, string guid, SceneNodeType type);
        /// <summary>
        /// The handler receives the child first and the parent second; the public HierarchyChanged
        /// takes them in the opposite order and swaps them before raising.
        /// </summary>
        public delegate void HierarchyChangedEventHandle(UnityEngine.GameObject child, UnityEngine.GameObject parent);
        public delegate void Load3dpFinishedEventHandle(string guid);
        public delegate void Unload3dpFinishedEventHandle();
        public delegate void PlayCameraChangedEventHandle(UnityEngine.GameObject playCamera);
        public delegate void SceneNodeDeletedEventHandle(string guid);
        /// <summary>
        /// error defaults to an empty string, and no call in this class passes it, so receivers
        /// here always get "".
        /// </summary>
        public delegate void LoadFinished(string resID, bool bSuccess, string error = "");
        public delegate void LoadProgress(float progress);
        public delegate void SaveFinished(string resID, bool bSuccess, string error = "");
        public event LoadSceneNodeFinishedEventHandle LoadSceneNodeFinishedEvent;
        public event Load3dpFinishedEventHandle Load3dpFinishedEvent;
        public event Unload3dpFinishedEventHandle Unload3dpFinishedEvent;
        public event HierarchyChangedEventHandle HierarchyChangedEvent;
        public event PlayCameraChangedEventHandle PlayCameraChangedEvent;
        public event SceneNodeDeletedEventHandle SceneNodeDeletedEvent;

        /// <summary>
        /// Reset to the Root of the current default scene on every default-scene change; the
        /// node-level events are hooked on it.
        /// </summary>
        SceneDescriptor sceneDescriptor;
        /// <summary>
        /// Set only by OnPackageInstCreated and null until a package instance exists, so every
        /// method that reaches through it needs a package to have been adopted first.
        /// </summary>
        ScenePackage currentPackageInst;
        /// <summary>
        /// Last file given to LoadPackage or SavePackage; their completion callbacks read this
        /// field when they fire, not the argument they were called with.
        /// </summary>
        string fileName;
        /// <summary>
        /// Current default scene of the package, replaced by OnDefaultSceneChagned; null until the
        /// package has one.
        /// </summary>
        private Scene scene = null;

        private static readonly object locker = new object();
        /// <summary>
        /// volatile together with the lock gives double-checked creation: the outer null check
        /// skips the lock once built, and the inner one stops two threads that both saw null from
        /// building two instances.
        /// </summary>
        private static volatile SceneManager instance = null;
        /// <summary>
        /// Subscribes before reading PackageInsts, so a package created later is still picked up.
        /// If instances already exist, only the one at index 0 is adopted.
        /// </summary>
        private SceneManager()
        {
            GUISceneManager.SceneManager.Instance.PackageCreatedEvent += OnPackageInstCreated;

            var packageInsts = GUISceneManager.SceneManager.Instance.PackageInsts;
            if (packageInsts.Count != 0)
            {
                OnPackageInstCreated(packageInsts[0]);
            }
        }

        /// 多文档无法在同一个包中操作，会导致覆盖。外部获取
        public static SceneManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new SceneManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// 多文档无法在同一个包中操作，会导致覆盖。外部获取
        public string SceneID
        {
            // Reads the ResID of the current default scene, so the value follows the package's
            // default scene as it changes.
            get { return scene.ResID; }
        }

        /// <summary>
        /// Forwards to the current package instance, adapting its bool and float callbacks to this
        /// facade's delegates; a null callback is skipped. The resID reported is the fileName field
        /// at completion time, so a later LoadPackage or SavePackage that lands first changes it.
        /// </summary>
        public void LoadPackage(string file, LoadFinished loadFinished, LoadProgress loadProgress = null)
        {
            fileName = file;
            currentPackageInst.LoadPackage(file,
                (bool isSuccess) =>
                {
                    if (loadFinished != null)
                    {
                        loadFinished(fileName, isSuccess);
                    }
                },
                (float progress) =>
                {
                    if (loadProgress != null)
                    {
                        loadProgress(progress);
                    }
                });
        }

        /// <summary>
        /// Same adaptation as LoadPackage, for saving; the progress callback reuses the
        /// LoadProgress delegate type.
        /// </summary>
        public void SavePackage(string file, SaveFinished saveFinished, LoadProgress loadProgress = null)
        {
            fileName = file;
            currentPackageInst.SavePackage(file,
                (bool isSuccess) =>
                {
                    if (saveFinished != null)
                    {
                        saveFinished(fileName, isSuccess);
                    }
                },
                (float progress) =>
                {
                    if (loadProgress != null)
                    {
                        loadProgress(progress);
                    }
                });
        }

        #region 待删除API
        /// 输出枚举节点，回传资源
        [Obsolete("此方法已更新为多文档调用: Scene.ExportResourceIDs()", false)]
        public List<string> ExportResourceIDs()
        {
            return new List<string>();
        }

        /// 新建场景
        [Obsolete("此方法已更新为多文档调用: SceneManager.Instance.CreateScene()", false)]
        public void New()
        {
        }

        /// 加载场景
        [Obsolete("此方法已更新为多文档调用: Scene.Load()", false)]
        public void Load(string resID, LoadFinished delegateLoadFinished, LoadProgress delegateLoadProgress = null, GUISceneManager.LoadMode mode = GUISceneManager.LoadMode.Default)
        {
            // Inside these lambdas the parameter named scene hides the field, so progress is the
            // Root progress of the scene handed to the callback. The resID reported is the one
            // requested.
            scene.Load(resID, mode, (Scene scene, bool isSuccess) =>
            {
                delegateLoadFinished?.Invoke(resID, isSuccess);
            }, (Scene scene) =>
            {
                delegateLoadProgress?.Invoke(scene.Root.Progress);
            });
        }

        /// 重新加载
        [Obsolete("此方法已更新为多文档调用: Scene.Reload()", false)]
        public void Reload()
        {
        }

        /// 卸载场景
        [Obsolete("此方法已更新为多文档调用: Scene.Unload()", false)]
        public void Unload()
        {
            scene.Unload();
        }

        /// 场景保存
        [Obsolete("此方法已更新为多文档调用: Scene.Save()", false)]
        public void Save(ResTransfer.ResourceInfoData resData, SaveFinished delegateSaveFinished = null)
        {
            // Each call adds a handler that removes itself on the next SaveSceneFinishedEvent
            // raise.
            LoadSaveSceneEvent handler = null;
            // target is captured so the handler detaches from the scene it was added to, even if
            // the default scene has changed before the save ends.
            Scene target = scene;
            handler = delegate (Scene desc, bool isSuccess)
            {
                target.SaveSceneFinishedEvent -= handler;
                if (delegateSaveFinished != null)
                {
                    // The resID reported is the BuildParam of the Root of the scene field, read
                    // when the callback fires.
                    delegateSaveFinished(scene.Root.BuildParam, isSuccess);
                }
            };
            target.SaveSceneFinishedEvent += handler;
            scene.Save(null);
        }

        /// 另存为场景
        [Obsolete("此方法已更新为多文档调用: Scene.SaveNew()", false)]
        public void SaveNew(string fileName, ResTransfer.ResourceInfoData resData = null, SaveFinished saveFinished = null, bool isForce = false, bool isUniqueResName = true)
        {
            // The handler removes itself here too. The callback reports the ResID of the saved
            // scene, so it reflects the new resource.
            LoadSaveSceneEvent handler = null;
            Scene target = scene;
            handler = delegate (Scene desc, bool isSuccess)
            {
                target.SaveSceneFinishedEvent -= handler;
                if (saveFinished != null)
                {
                    saveFinished(desc.ResID, isSuccess);
                }
            };
            target.SaveSceneFinishedEvent += handler;
            scene.SaveAs(resData, null);
        }

        /// 设置根节点信息 支持Scene类型
        [Obsolete("此方法已更新为多文档调用: Scene.SetInfo()", false)]
        public void SetInfo(string key, string text)
        {
            scene.SetInfo(key, text);
        }

        /// 获取根节点信息
        [Obsolete("此方法已更新为多文档调用: Scene.GetInfo()", false)]
        public string GetInfo(string key)
        {
            // Read from the Root node of the current default scene.
            return scene.Root.GetInfo(key);
        }

        /// 创建场景树节点
        [Obsolete("此方法已更新为多文档调用: Scene.CreateSceneNode()", false)]
        public string CreateSceneNode(string buildParam, string type, Action<UnityEngine.GameObject, string> downloadFinished, Action<float, string> progressUpdated = null, object data = null)
        {
            // Made here and passed to both callbacks, so callers can match callbacks to the value
            // this method returns.
            string guid = Guid.NewGuid().ToString();
            GUISceneManager.SceneNodeType nodeType = SceneUtil.String2SceneNodeType(type);
            scene.CreateSceneNode(buildParam, nodeType, delegate (GUISceneManager.SceneNodeDescriptor descriptor, bool isSuccess)
            {
                if (downloadFinished != null)
                {
                    // The GameObject given back is the RealObject of the descriptor that finished.
                    downloadFinished.Invoke(descriptor.RealObject, guid);
                }
            }, delegate (GUISceneManager.SceneNodeDescriptor descriptor)
            {
                if (progressUpdated != null)
                {
                    progressUpdated.Invoke(descriptor.Progress, guid);
                }
            }, null, data);
            return guid;
        }

        /// 根据guid移除场景树节点
        [Obsolete("此方法已更新为多文档调用: Scene.RemoveSceneNode()", false)]
        public void RemoveSceneNode(string guid)
        {
            scene.DeleteSceneNode(guid);
        }

        /// 删除子节点
        [Obsolete("此方法已更新为多文档调用: Scene.RemoveSceneNode()", false)]
        public void RemoveSceneNode(UnityEngine.GameObject go)
        {
            scene.DeleteSceneNode(go);
        }

        /// 根据guid替换场景树节点
        [Obsolete("此方法已更新为多文档调用: Scene.ReplaceSceneNode()", false)]
        public void ReplaceSceneNode(string guid, string buildParam, string type, Action<UnityEngine.GameObject, string> ReplaceFinished = null)
        {

            // A string the converter does not list becomes SceneNodeType.Unknown before it is
            // passed on.
            GUISceneManager.SceneNodeType nodeType = SceneNodeTypeConverter.String2SceneNodeType(type);
            scene.ReplaceSceneNode(guid, buildParam, nodeType, delegate (GUISceneManager.SceneNodeDescriptor descriptor, bool isSuccess)
            {
                if (ReplaceFinished != null)
                {
                    // The guid given back is the one the caller passed in.
                    ReplaceFinished.Invoke(descriptor.RealObject, guid);
                }
            }, null);
        }

        /// 移除子对象
        [Obsolete("此方法已更新为多文档调用: Scene.RemoveChildren()", false)]
        public void RemoveChildren(string guid)
        {
            scene.DeleteChildrenOf(guid);
        }

        /// 根据GameObject获取guid
        [Obsolete("此方法已更新为多文档调用: Scene.GetGuid()", false)]
        public string GetGuid(UnityEngine.GameObject go)
        {
            // The lookup by GameObject goes through the package instance, not through the current
            // scene.
            return currentPackageInst.FindSceneNode(go).Guid;
        }

        /// 根据GameObject获取场景树节点的GameObject
        [Obsolete("此方法已更新为多文档调用: Scene.FindSceneNode()", false)]
        public UnityEngine.GameObject FindSceneNode(UnityEngine.GameObject go)
        {
            return currentPackageInst.FindSceneNode(go).RealObject;
        }

        /// 根据guid获取场景树节点类型
        [Obsolete("此方法已更新为多文档调用: Scene.GetSceneNodeType()", false)]
        public SceneNodeType GetSceneNodeType(string guid)
        {
            // Link3DP and Copy3DP both come back as _3DP.
            return SceneNodeTypeConverter.New2Old(scene.Root.GetSceneNode(guid).Type);
        }

        /// 根据guid获取GameObject
        [Obsolete("此方法已更新为多文档调用: Scene.FindSceneNode()", false)]
        public UnityEngine.GameObject FindSceneNode(string guid)
        {
            if (scene != null)
            {
                // A guid that is not in the scene gives null, as a missing scene does.
                return SearchSecenNode(scene.Root, guid)?.RealObject;
            }
            return null;
        }

        /// 递归
        GUISceneManager.SceneNodeDescriptor SearchSecenNode(SceneDescriptor scene, string guid)
        {
            for (int i = 0; i < scene.SceneNodes.Count; i++)
            {
                if (scene.SceneNodes[i].Guid == guid)
                {
                    return scene.SceneNodes[i];
                }
                else
                {
                    if (scene.SceneNodes[i] is SceneDescriptor)
                    {
                        var found = SearchSecenNode(scene.SceneNodes[i] as SceneDescriptor, guid);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return null;
        }

        /// 根据type获取所有GameObject
        [Obsolete("此方法已更新为多文档调用: Scene.FindSceneNode()", false)]
        public List<UnityEngine.GameObject> FindSceneNode(SceneNodeType type)
        {
            // Starts empty and stays empty when there is no default scene.
            var ret = new List<UnityEngine.GameObject>();
            if (scene != null)
            {
                SearchSecenNodeByType(scene.Root, type, ret);
            }
            return ret;
        }

        /// 递归
        void SearchSecenNodeByType(SceneDescriptor scene, SceneNodeType type, List<UnityEngine.GameObject> ret)
        {
            for (int i = 0; i < scene.SceneNodes.Count; i++)
            {
                if (SceneNodeTypeConverter.New2Old(scene.SceneNodes[i].Type) == type)
                {
                    ret.Add(scene.SceneNodes[i].RealObject);
                }
                if (scene.SceneNodes[i] is SceneDescriptor)
                {
                    SearchSecenNodeByType(scene.SceneNodes[i] as SceneDescriptor, type, ret);
                }
            }
        }

        /// 根据guid获取树节点描述
        [Obsolete("此方法已更新为多文档调用: Scene.GetSceneNodeDescriptor()", false)]
        public SceneNodeDescriptor GetSceneNodeDescriptor(string guid)
        {
            if (scene != null)
            {
                var node = scene.Root.GetSceneNode(guid);
                // A guid that is not found gives null rather than a descriptor.
                return node != null ? SceneNodeDescriptor.ToSelf(node) : null;
            }
            return null;
        }

        /// 根据GameObject获取树节点描述
        public SceneNodeDescriptor GetSceneNodeDescriptor(UnityEngine.GameObject go)
        {
            // Wraps whatever node the package instance finds for go.
            return SceneNodeDescriptor.ToSelf(currentPackageInst.FindSceneNode(go));
        }

        /// 获取场景中所有树节点描述
        [Obsolete("此方法已更新为多文档调用: Scene.GetAllSceneNodeDescriptors()", false)]
        public List<SceneNodeDescriptor> GetAllSceneNodeDescriptors()
        {
            // Collects the nodes below Root with parents before their children; Root itself is not
            // in the list. Each node is then converted to the public descriptor type.
            var ret = new List<GUISceneManager.SceneNodeDescriptor>();
            SearchAllSecenNode(scene.Root, ret);
            var descriptors = new List<SceneNodeDescriptor>();
            foreach (var value in ret)
            {
                descriptors.Add(SceneNodeDescriptor.ToSelf(value));
            }
            return descriptors;
        }

        /// 递归
        void SearchAllSecenNode(SceneDescriptor scene, List<GUISceneManager.SceneNodeDescriptor> ret)
        {
            for (int i = 0; i < scene.SceneNodes.Count; i++)
            {
                ret.Add(scene.SceneNodes[i]);
                if (scene.SceneNodes[i] is SceneDescriptor)
                {
                    SearchAllSecenNode(scene.SceneNodes[i] as SceneDescriptor, ret);
                }
            }
        }

        /// 根据guid获取场景树节点进度
        [Obsolete("此方法已更新为多文档调用: Scene.GetProgress()", false)]
        public float GetProgress(string guid)
        {
            return scene.Root.GetSceneNode(guid).Progress;
        }

        /// 设置控制器是否显示
        [Obsolete("此方法已更新为多文档调用: Scene.SetPickersVisible()", false)]
        public void SetPickersVisible(bool isVisible)
        {
        }

        /// 获取场景根节点
        [Obsolete("此方法已更新为多文档调用: Scene.GetSceneRoot()", false)]
        public UnityEngine.GameObject GetSceneRoot()
        {
            return scene.Root.RealObject;
        }

        /// 根据作用域查找子类场景Root
        [Obsolete("此方法已更新为多文档调用: Scene.GetNestedSceneRoot()", false)]
        public List<UnityEngine.GameObject> GetNestedSceneRoot()
        {
            var ret = new List<UnityEngine.GameObject>();
            // Only direct children of Root are checked; descriptors nested deeper are not
            // collected.
            foreach (var value in scene.Root.SceneNodes)
            {
                //对象类型查找视为子类
                if (value is GUISceneManager.SceneDescriptor)
                {
                    ret.Add(value.RealObject);
                }
            }
            return ret;
        }

        /// 提供给XPath和Animation 此接口慎用！
        public void SetHierarchy(UnityEngine.GameObject parent, UnityEngine.GameObject child, bool worldPositionStays = true)
        {
            // Finds the scene node of child through SceneUtil and hands it, with parent and
            // worldPositionStays, to the root scene node.
            scene.RootSceneNode.SetHierarchy(parent, SceneUtil.FindSceneNode(child), worldPositionStays, true);
        }

        /// 判断GameObject是否属于纳入简谱场景控制的3dp
        [Obsolete("此方法已更新为多文档调用: Scene.IsBelongToNested3dp()", false)]
        public bool IsBelongToNested3dp(UnityEngine.GameObject go)
        {
            // A null lookup result also gives false, because the is test fails on null.
            return currentPackageInst.FindSceneNode(go) is GUISceneManager.SceneDescriptor;
        }

        /// RealObject暂时获取NameSpace方法
        [Obsolete("此方法已更新为多文档调用: Scene.GetNameSpaceFromGameObject()", false)]
        public string GetNameSpace(UnityEngine.GameObject go)
        {
            return "";
        }

        /// 根据作用域和guid获取被管理的GameObject
        [Obsolete("此方法已更新为多文档调用: Scene.GetGameObjectFromNameSpaceAndGuid()", false)]
        public UnityEngine.GameObject GetGameObject(string goNameSpace, string guid)
        {
            if (scene == null || scene.RootSceneNode == null)
            {
                return null;
            }

            // The queue is FIFO, so the search is breadth-first. The
            // nearest match by depth is returned. goNameSpace is ignored.
            Queue<SceneNode> queue = new Queue<SceneNode>();
            queue.Enqueue(scene.RootSceneNode);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();

                if (node.Guid.Equals(guid))
                {
                    return node.RealObject;
                }
                // Only RootNode children are enqueued, so any other node type is a leaf in this
                // walk.
                if (node is RootNode)
                {
                    var root = node as RootNode;
                    for (int i = 0; i < root.SceneNodes.Count; i++)
                    {
                        queue.Enqueue(root.SceneNodes[i]);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// These three methods pass straight to the current package instance.
        /// </summary>
        public GUISceneManager.Scene GetScene(string guid)
        {
            return currentPackageInst.GetScene(guid);
        }

        public void DeleteScene(string guid)
        {
            currentPackageInst.DeleteScene(guid);
        }

        public void DeleteScene(GUISceneManager.Scene scene)
        {
            currentPackageInst.DeleteScene(scene);
        }

        /// <summary>
        /// Public way to raise HierarchyChangedEvent by hand; it swaps the arguments into the
        /// delegate's child-then-parent order.
        /// </summary>
        public void HierarchyChanged(UnityEngine.GameObject parent, UnityEngine.GameObject child)
        {
            if (HierarchyChangedEvent != null)
            {
                HierarchyChangedEvent(child, parent);
            }
        }

        /// <summary>
        /// Hooked to ChildMountedEvent of the scene root; it unwraps both descriptors to their
        /// GameObjects before raising the same event.
        /// </summary>
        void HierarchyChanged(GUISceneManager.SceneNodeDescriptor parent, GUISceneManager.SceneNodeDescriptor child)
        {
            if (HierarchyChangedEvent != null)
            {
                HierarchyChangedEvent(child.RealObject, parent.RealObject);
            }
        }

        /// <summary>
        /// Makes the given package current and hooks its default-scene changes. The handler then
        /// runs once at once, so the facade tracks the present default scene without waiting for a
        /// change.
        /// </summary>
        private void OnPackageInstCreated(GUISceneManager.ScenePackage packageInst)
        {
            currentPackageInst = packageInst;
            currentPackageInst.DefaultSceneChangedEvent += new DefaultSceneEvent(OnDefaultSceneChagned);
            OnDefaultSceneChagned();
        }

        void OnUnloadSceneFinished(GUISceneManager.Scene scene, bool issuccess)
        {
            Unload3dpFinishedEvent?.Invoke();
        }

        void OnLoadSceneFinished(GUISceneManager.Scene scene, bool issuccess)
        {
            Load3dpFinishedEvent?.Invoke(scene.ResID);
        }

        void OnSceneNodeDeleted(string guid)
        {
            SceneNodeDeletedEvent?.Invoke(guid);
        }

        void OnLoadSceneNodeFinished(GUISceneManager.SceneNodeDescriptor scenenode, bool issuccess)
        {
            // The node type is converted to the older enum before the event is raised.
            LoadSceneNodeFinishedEvent?.Invoke(scenenode.RealObject, scenenode.Guid, SceneNodeTypeConverter.New2Old(scenenode.Type));
        }

        /// <summary>
        /// Unhooking from the old scene has to run before scene is reassigned, or the old scene
        /// would keep raising this facade's events. The -= lines build new delegates from the same
        /// methods, and C# delegate equality still removes the earlier ones. If the new default
        /// scene is null, nothing is hooked and scene ends up null.
        /// </summary>
        void OnDefaultSceneChagned()
        {
            //更新场景节点更改处理
            if (scene != null)
            {
                sceneDescriptor = scene.Root;
                sceneDescriptor.SceneNodeLoadFinishedEvent -= new SceneNodeLoadSaveEvent(OnLoadSceneNodeFinished);
                sceneDescriptor.SceneNodeDeleteEvent -= new SceneNodeDeleteEvent(OnSceneNodeDeleted);
                sceneDescriptor.ChildMountedEvent -= new ChildEvent(HierarchyChanged);

                scene.LoadSceneFinishedEvent -= new LoadSaveSceneEvent(OnLoadSceneFinished);
                scene.UnloadSceneFinishedEvent -= new LoadSaveSceneEvent(OnUnloadSceneFinished);
            }

            // Read from the package each time, so the handler works the same whether the event
            // calls it or OnPackageInstCreated does.
            scene = currentPackageInst.DefaultScene;
            if (scene != null)
            {
                sceneDescriptor = scene.Root;
                sceneDescriptor.SceneNodeLoadFinishedEvent += new SceneNodeLoadSaveEvent(OnLoadSceneNodeFinished);
                sceneDescriptor.SceneNodeDeleteEvent += new SceneNodeDeleteEvent(OnSceneNodeDeleted);
                sceneDescriptor.ChildMountedEvent += new ChildEvent(HierarchyChanged);

                scene.LoadSceneFinishedEvent += new LoadSaveSceneEvent(OnLoadSceneFinished);
                scene.UnloadSceneFinishedEvent += new LoadSaveSceneEvent(OnUnloadSceneFinished);
            }
        }
        #endregion
    }

    /// <summary>
    /// Identity fields are copied when a descriptor is built and do not follow later changes.
    /// GetChildren, GetParent and GetInfo read the live node through NodeRef.
    /// </summary>
    public class SceneNodeDescriptor
    {
        /// <summary>
        /// Weak, so a descriptor does not keep the node alive; once the node is collected, the
        /// methods that need it return null or an empty string.
        /// </summary>
        internal WeakReference NodeRef;

        public string Guid
        {
            get;
            internal set;
        }

        public string ResID
        {
            get;
            internal set;
        }

        public string Name
        {
            get;
            internal set;
        }

        public SceneNodeType Type
        {
            get;
            internal set;
        }

        public UnityEngine.GameObject gameObject
        {
            get;
            internal set;
        }

        internal SceneNodeDescriptor()
        {
        }

        /// <summary>
        /// Returns null with a warning when the node is gone. Otherwise it returns a new list that
        /// skips null children and any child whose Guid equals this descriptor's; an empty list
        /// means no such children.
        /// </summary>
        public List<SceneNodeDescriptor> GetChildren()
        {
            var node = NodeRef.Target as GUISceneManager.SceneNode;
            if (node == null)
            {
                UnityEngine.Debug.LogWarning("Node Missing !");
                return null;
            }
            var children = new List<SceneNodeDescriptor>();

            // The loop runs once per child node and reads each child node in turn.
            foreach (GUISceneManager.SceneNode cnode in node.Children)
            {
                if (cnode != null && cnode.Guid != Guid)
                {
                    var des = new SceneNodeDescriptor();
                    des.Guid = cnode.Guid;
                    des.ResID = cnode.BuildParam;
                    des.Name = cnode.RealObject.name;
                    des.Type = SceneNodeTypeConverter.New2Old(cnode.Type);
                    des.NodeRef = new WeakReference(cnode);
                    des.gameObject = cnode.RealObject;
                    children.Add(des);
                }
            }
            return children;
        }

        /// <summary>
        /// With no transform parent, the result is null at once. Inside the loop node.Parent never
        /// changes, so the first pass returns a descriptor of node.Parent when it is set. Otherwise
        /// the loop climbs transform parents to the top and returns null.
        /// </summary>
        public SceneNodeDescriptor GetParent()
        {
            var node = NodeRef.Target as GUISceneManager.SceneNode;
            if (node == null)
            {
                UnityEngine.Debug.LogWarning("Node Missing !");
                return null;
            }
            var parent = node.RealObject.transform.parent;
            if (parent == null)
            {
                return null;
            }
            while (parent != null)
            {
                var cnode = node.Parent;
                if (cnode != null)
                {
                    var des = new SceneNodeDescriptor();
                    des.Guid = cnode.Guid;
                    des.ResID = cnode.BuildParam;
                    des.Name = cnode.RealObject.name;
                    des.Type = SceneNodeTypeConverter.New2Old(cnode.Type);
                    des.NodeRef = new WeakReference(cnode);
                    des.gameObject = cnode.RealObject;
                    return des;
                }
                parent = parent.parent;
            }
            return null;
        }

        public string GetInfo(string key)
        {
            // Only a RootNode target has Infos; any other node type, a collected node or a missing
            // key gives an empty string.
            GUISceneManager.RootNode node = NodeRef.Target as GUISceneManager.RootNode;
            if (node != null && node.Infos.ContainsKey(key))
                return node.Infos[key];
            return "";
        }

        /// <summary>
        /// Copies identity from the internal descriptor and holds its SceneNode only weakly. Name
        /// is read from RealObject, so a live GameObject is needed.
        /// </summary>
        internal static SceneNodeDescriptor ToSelf(GUISceneManager.SceneNodeDescriptor descriptor)
        {
            var self = new SceneNodeDescriptor();
            self.gameObject = descriptor.RealObject;
            self.Type = SceneNodeTypeConverter.New2Old(descriptor.Type);
            self.Guid = descriptor.Guid;
            self.ResID = descriptor.BuildParam;
            self.Name = descriptor.RealObject.name;
            self.NodeRef = new WeakReference(descriptor.SceneNode);
            return self;
        }
    }

    internal static class SceneNodeTypeConverter
    {
        /// <summary>
        /// Matching is exact and case-sensitive; any string not listed, null included, gives
        /// Unknown. Several strings fold into Link3DP, so names do not round-trip: "_3DP" becomes
        /// Link3DP, which converts back to "Link3DP".
        /// </summary>
        public static GUISceneManager.SceneNodeType String2SceneNodeType(string type)
        {
            switch (type)
            {
                case "_3DP":
                case "EBOOK_PAGE":
                case "KNOWLEDGE_CARD_TEMPLATE":   //知识卡片模板 3dp
                case "KNOWLEDGE_CARD_CELL":       //知识卡片节点 3dp
                case "Link3DP"://处理老前端方法
                    return GUISceneManager.SceneNodeType.Link3DP;

                case "CAMERA":
                    return GUISceneManager.SceneNodeType.Camera;

                case "GUI":
                    return GUISceneManager.SceneNodeType.GUI;

                case "EMPTY":
                    return GUISceneManager.SceneNodeType.Empty;

                case "_3DPRoot":
                case "Copy3DP":
                    return GUISceneManager.SceneNodeType.Copy3DP;

                default:
                    break;
            }
            return GUISceneManager.SceneNodeType.Unknown;
        }

        /// <summary>
        /// Link3DP and Copy3DP keep separate strings here, while New2Old merges them.
        /// </summary>
        public static string SceneNodeType2String(GUISceneManager.SceneNodeType type)
        {
            switch (type)
            {
                case GUISceneManager.SceneNodeType.Link3DP://虽然含义不准确，但处理老前端方法
                    return "Link3DP";

                case GUISceneManager.SceneNodeType.Copy3DP:
                    return "Copy3DP";

                case GUISceneManager.SceneNodeType.Camera:
                    return "CAMERA";

                case GUISceneManager.SceneNodeType.GUI:
                    return "GUI";

                case GUISceneManager.SceneNodeType.Empty:
                    return "EMPTY";

                default:
                    break;
            }
            return "UNKNOWN";
        }

        /// <summary>
        /// Both 3DP kinds map to _3DP, and any value not listed maps to Unknown, so the old value
        /// cannot be turned back into the new one.
        /// </summary>
        public static SceneNodeType New2Old(GUISceneManager.SceneNodeType type)
        {
            switch (type)
            {
                case GUISceneManager.SceneNodeType.Link3DP:
                    return SceneNodeType._3DP;

                case GUISceneManager.SceneNodeType.Copy3DP:
                    return SceneNodeType._3DP;

                case GUISceneManager.SceneNodeType.Camera:
                    return SceneNodeType.Camera;

                case GUISceneManager.SceneNodeType.GUI:
                    return SceneNodeType.GUI;

                case GUISceneManager.SceneNodeType.Empty:
                    return SceneNodeType.Empty;

                default:
                    break;
            }
            return SceneNodeType.Unknown;
        }
    }
}
