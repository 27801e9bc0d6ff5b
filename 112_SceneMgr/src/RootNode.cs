/*
 * Keeps one scene's registry of nodes keyed by guid and a string key/value info table, and acts as
 * the root that registered nodes point back to. Nodes are built through the node factory and
 * registered with AddSceneNode, which raises the create event only once a node has finished its
 * internal load. Saving writes the tree to an XML file in the temp cache, collects dependency
 * resource IDs and either creates a remote resource (SaveAs, which sets BuildParam) or updates the
 * one BuildParam names (Save), so SaveAs has to succeed first. Loading clears current nodes and
 * infos through BeginLoading and hands a file name or XML text to the scene factory, whose
 * callbacks set progress, RealObject and success. Load and Unload move the root between Default
 * and Memory modes, snapshotting dependency IDs before unloading.
 */
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using UnityEngine;

namespace SceneMgr
{
    /// <summary>
    /// 根节点 单例 特殊的场景节点 
    /// 是一切场景节点的根
    /// 每一个场景有且只有一个根节点
    /// </summary>
    internal sealed class RootNode : SceneNode
    {
        /// <summary>
        /// Extension added to the guid to name the temp file that SaveAs and Save write.
        /// </summary>
        private static readonly string POSTFIX = ".3dp";
        /// <summary>
        /// Name given to the root's GameObject by the constructor and by CreateSceneNode when no
        /// GameObject exists yet.
        /// </summary>
        private static readonly string NAME = "3DP Root";
        /// <summary>
        /// BeginLoading and Destroy destroy its rootNode, and Load resets its node counters before
        /// loading nodes one by one.
        /// </summary>
        internal SceneFactory.LoadSceneData loadSceneData;
        internal bool IsSceneRoot;
        /// <summary>
        /// When non-empty, Load reloads the whole scene through ProtectedLoad instead of loading
        /// each registered node.
        /// </summary>
        internal string modelBuildParam;
        internal SceneNodeType modelType;
        internal bool IsCopySceneNode;
        /// <summary>
        /// Scene info pairs; every load start empties them.
        /// </summary>
        private Dictionary<string, string> infos = new Dictionary<string, string>();
        /// <summary>
        /// Every registered node by guid, at any depth; the root itself is never stored here, so
        /// GetSceneNode checks its own guid separately.
        /// </summary>
        private Dictionary<string, SceneNode> sceneNodes = new Dictionary<string, SceneNode>();

        /// <summary>
        /// Filled by Unload through GetDependIDs; in Memory mode GetDependIDs returns this list
        /// instead of walking the nodes.
        /// </summary>
        private List<string> dependResourceIDs = new List<string>();

        #region Public-Interface

        /// <summary>
        /// 创建节点
        /// </summary>
        /// <param name="type"> 场景节点类型 </param>
        /// <param name="guid"> 场景节点ID(创建后不允许更改) </param>
        /// <param name="buildParam"> 创建参数(资源ID)</param>
        /// <param name="LoadFinishe"> 是否立即添加到Scene中 </param>
        /// <returns></returns>
        public SceneNode CreateSceneNode(SceneNodeType type, string guid = null, string buildParam = null,
            bool LoadFinishe = true)
        {
            // Creates the root GameObject, named 3DP Root, if none exists yet.
            if (RealObject == null)
            {
                RealObject = new GameObject(NAME);
            }

            // Resolves an Unknown type from buildParam and keeps guid only if SceneUtil accepts
            // it; otherwise the node keeps the guid the factory gave it.
            SceneNode sceneNode = PrivateCreateSceneNode(type, guid, buildParam);

            // The clash check uses the requested guid; on a clash the node gets a fresh random
            // guid so registry keys stay unique. A null guid never clashes, because
            // IsContainSceneNode returns false for null.
            if (IsContainSceneNode(guid))
            {
                sceneNode.Guid = System.Guid.NewGuid().ToString();
                Logger.LogWarning("Guid of SceneNode Duplicated! Regenerated!");
            }

            // With LoadFinishe false the node comes back unregistered; GetSceneNode cannot find it
            // and no create event fires until AddSceneNode is called.
            if (LoadFinishe)
            {
                AddSceneNode(sceneNode);
            }

            return sceneNode;
        }

        /// <summary>
        /// Points the node at this root and registers it under its current Guid; a guid that is
        /// already registered is ignored without warning.
        /// </summary>
        internal void AddSceneNode(SceneNode sceneNode)
        {
            if (!IsContainSceneNode(sceneNode.Guid))
            {
                sceneNode.RootSceneNode = this;
                sceneNodes.Add(sceneNode.Guid, sceneNode);
                if (sceneNode.IsInternalLoadFinishe)
                {
                    FireCreateSceneNodeEvent(sceneNode);
                }
            }
        }

        /// <summary>
        /// Unregisters a node; the delete event fires before removal, and only for nodes that
        /// finished their internal load, so handlers can still find the node by guid.
        /// </summary>
        internal void RemoveSceneNode(SceneNode sceneNode)
        {
            if (IsContainSceneNode(sceneNode.Guid))
            {
                if (sceneNode.IsInternalLoadFinishe)
                {
                    FireDeleteSceneNodeEvent(sceneNode);
                }

                sceneNodes.Remove(sceneNode.Guid);
            }
        }

        /// <summary>
        /// 替换节点
        /// </summary>
        /// <param name="guid">替换的节点</param>
        /// <param name="type">替换后的节点类型</param>
        /// <returns></returns>
        public SceneNode ReplaceSceneNode(string guid, SceneNodeType type)
        {
            // An unknown guid gives a warning and null, and the scene is left untouched.
            if (!IsContainSceneNode(guid))
            {
                Logger.LogWarning(string.Format("SceneNode of {0} isn't existed in this Scene, Operation Denied!", guid));
                return null;
            }

            SceneNode originalSceneNode = GetSceneNode(guid);
            SceneNode newSceneNode = PrivateCreateSceneNode(type, guid);
            // The parent GameObject is captured now because the original node is destroyed below.
            GameObject pt = originalSceneNode.Parent.RealObject;

            // Set explicitly because PrivateCreateSceneNode keeps the guid only when SceneUtil
            // accepts it.
            newSceneNode.Guid = guid;
            newSceneNode.mode = originalSceneNode.mode;
            // Components are copied from the original's GameObject while it still exists.
            newSceneNode.InheritBasicalComponents(originalSceneNode.RealObject);
            // Places the new node under the original's transform parent with
            // setGameObjectHierarchy false, before the original goes away.
            SetHierarchy(originalSceneNode.RealObject.transform.parent.gameObject, newSceneNode, true, false);
            // The original must be destroyed before AddSceneNode, which ignores a guid that is
            // still registered.
            DeleteSceneNode(guid);
            // Now completes the reparenting under the captured parent GameObject, keeping world
            // position.
            newSceneNode.SetParent(pt, true, false);
            AddSceneNode(newSceneNode);
            // The new node is also registered with the descriptor pool.
            SceneNodeDescriptorPool.Instance.AddSceneNodeDescriptor(newSceneNode);

            return newSceneNode;
        }

        /// <summary>
        /// 设置场景信息（随场景保存）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="info"></param>
        public void SetInfo(string key, string info)
        {
            // Overwrites any existing value for the key; a null key throws from Dictionary.
            infos[key] = info;
        }

        /// <summary>
        /// 设置父子节点
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        /// <param name="worldPositionStays"></param>
        /// <param name="setGameObjectHierarchy"></param>
        public void SetHierarchy(GameObject parent, SceneNode child, bool worldPositionStays = true,
            bool setGameObjectHierarchy = true)
        {
            // Finds the scene node that owns the parent GameObject.
            SceneNode parentSceneNode = SceneUtil.FindSceneNode(parent);

            // Refused with a warning unless parent and child share a root, or the parent is the
            // child's root itself.
            if (parentSceneNode.RootSceneNode != child.RootSceneNode && parentSceneNode != child.RootSceneNode)
            {
                Logger.LogWarning(string.Format("{0} and {1}", parentSceneNode.RealObject.name, child.RealObject.name) +
                    " is not in the same Scene, Operation Denied!");
                return;
            }
            child.SetParent(parent, worldPositionStays, setGameObjectHierarchy);
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="guid"></param>
        public void DeleteSceneNode(string guid)
        {
            DeleteOneSceneNode(guid);
        }

        /// <summary>
        /// 删除节点的所有子节点
        /// </summary>
        /// <param name="parentGuid"></param>
        public void DeleteChildrenOf(string parentGuid)
        {
            // Destroys only the direct children listed in the parent's ChildGuids; an unknown or
            // null parent guid does nothing.
            if (IsContainSceneNode(parentGuid))
            {
                foreach (var childGuid in sceneNodes[parentGuid].ChildGuids)
                {
                    DeleteOneSceneNode(childGuid);
                }
            }
        }

        #endregion

        #region Private
        private void DeleteOneSceneNode(string guid)
        {
            // An unknown or null guid is ignored; the node's own Destroy does the teardown.
            if (IsContainSceneNode(guid))
            {
                sceneNodes[guid].Destroy();
            }
        }
        private SceneNode PrivateCreateSceneNode(SceneNodeType type, string guid, string buildParam = null)
        {
            // An Unknown type is resolved from buildParam, so buildParam "camera" yields a Camera
            // node; any other text stays Unknown and is passed to the factory as Unknown.
            var sceneNode = SceneNodeFactory.CreateSceneNode(type == SceneNodeType.Unknown
                ? ParseFromBuildParam(buildParam)
                : type);
            sceneNode.RootSceneNode = this; // 这里必须要设置 不然不能用Hierarchy相关接口

            // Only a guid SceneUtil accepts replaces the factory-assigned one.
            if (guid != null && SceneUtil.IsValidGuid(guid))
            {
                sceneNode.Guid = guid;
            }

            return sceneNode;
        }
        /// <summary>
        /// Matches buildParam case-insensitively against the Camera and Empty enum names only;
        /// null, empty or any other text gives Unknown.
        /// </summary>
        private SceneNodeType ParseFromBuildParam(string buildParam)
        {
            SceneNodeType parseResultType = SceneNodeType.Unknown;

            if (!string.IsNullOrEmpty(buildParam))
            {
                if (buildParam.Equals(SceneNodeType.Camera.ToString(), System.StringComparison.OrdinalIgnoreCase))
                {
                    parseResultType = SceneNodeType.Camera;
                }
                else if (buildParam.Equals(SceneNodeType.Empty.ToString(),
                    System.StringComparison.OrdinalIgnoreCase))
                {
                    parseResultType = SceneNodeType.Empty;
                }
            }

            return parseResultType;
        }
        #endregion

        #region Public

        /// <summary>
        /// 搜索节点
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public SceneNode GetSceneNode(string guid)
        {
            // The root's own guid returns the root, which is never in the registry; an unknown or
            // null guid returns null.
            if (guid == Guid)
            {
                return this;
            }

            if (IsContainSceneNode(guid))
            {
                return sceneNodes[guid];
            }
            return null;
        }

        /// <summary>
        /// 根据类型搜索节点
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<SceneNode> GetSceneNodeByType(SceneNodeType type)
        {
            // Scans the registry into a new list; the root itself is never included.
            List<SceneNode> nodes = new List<SceneNode>();

            foreach (var sceneNode in sceneNodes.Values)
            {
                if (sceneNode.Type == type)
                {
                    nodes.Add(sceneNode);
                }
            }
            return nodes;
        }

        /// <summary>
        /// 获取场景信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetInfo(string key)
        {
            // A missing or null key returns an empty string, not null, so an unset key looks the
            // same as one set to "".
            if (key != null && infos.ContainsKey(key))
            {
                return infos[key];
            }
            return "";
        }

        public Dictionary<string, string> GetInfos()
        {
            // Returns the live dictionary; changes the caller makes change the scene's infos.
            return infos;
        }

        /// <summary>
        /// 删除场景信息
        /// </summary>
        /// <param name="key"></param>
        public void DeleteInfo(string key)
        {
            // An absent key does nothing; a null key throws from ContainsKey.
            if (infos.ContainsKey(key))
            {
                infos.Remove(key);
            }
        }

        internal bool IsContainSceneNode(string guid)
        {
            // Guards null because Dictionary.ContainsKey throws on a null key.
            if (guid == null)
            {
                return false;
            }
            return sceneNodes.ContainsKey(guid);
        }
        #endregion

        #region 生命周期

        /// <summary>
        /// SaveAs 调用后 Save调用 之前 外部提供依赖资源列表 强调不包括内部节点依赖资源
        /// </summary>
        /// <param name="resData"></param>
        public void SaveAs(ResTransfer.ResourceInfoData resData, InternalLoadSaveEvent saveFinished = null, SceneNode sceneNode = null)
        {
            // The temp path is the cache temp directory, then the guid, then ".3dp"; Save writes
            // to the same name.
            string fileName = GarreLor.ResFactory.Instance.GetCachePath(GarreLor.CachePath.Temp) + "/" + Guid + POSTFIX;
            List<string> allDependResIDS = new List<string>();
            try
            {
                // With a node given, only that subtree is written, not as a root, and dependencies
                // come from its children; otherwise the whole scene is written and every
                // registered node's BuildParam is collected.
                if (sceneNode != null)
                {
                    SaveToLocalFile(fileName, sceneNode, true);
                    allDependResIDS = sceneNode.GetAllChildDependResourceIDs();
                    // Prefab guids from the Lua agent preload are added in both branches.
                    CollectLuaDependResIDS(ref allDependResIDS);
                }
                else
                {
                    SaveToLocalFile(fileName, this);
                    CollectFirstLevelSceneNodeResID(ref allDependResIDS);
                    CollectLuaDependResIDS(ref allDependResIDS);
                }
                
                ResTransfer.FileInfoData fileInfo = new ResTransfer.FileInfoData(fileName, ResTransfer.ResPlatform.UniWindow,
                    ResTransfer.ResFileType.Configuration, ResTransfer.ResLod.PC, "",
                    ResTransfer.ResStyle.Default);
                // The dependency list is attached to the resource data before the upload starts.
                resData.SetDependResList(allDependResIDS);
                // The upload is asynchronous; on success the callback stores the new resource ID
                // in BuildParam, which Save then requires, and either way it reports to the
                // per-call callback and to subscribers.
                ResTransfer.ResTransferCompontent.Instance.CreateResource(fileInfo, resData.PreviewFile, resData,
                (resInfo) =>
                {
                    if (resInfo.IsSuccess)
                    {
                        BuildParam = resInfo.ResourceID;
                    }
                    else
                    {
                        Logger.LogWarning(resInfo.ErrorMsg);
                    }
                    FireSaveFinishedEvent(saveFinished, resInfo.IsSuccess);
                }
                , false, "Org/nd/"//存储到隔离文件夹下
                );
            }
            catch
            {
                // A synchronous exception reaches only the per-call callback, with a null sender;
                // SaveFinishedEvent subscribers are not told.
                if (saveFinished != null)
                {
                    saveFinished(null, false);
                }
            }

        }

        /// <summary>
        ///  调用前需要调用SaveAs()
        /// </summary>
        /// <returns></returns>
        public void Save(InternalLoadSaveEvent saveFinished = null)
        {
            // Without BuildParam nothing is written; failure is reported to both the callback and
            // subscribers.
            if (BuildParam == null)
            {
                Logger.LogWarning("Please Call SaveAs() to Create Remote Resource first!");
                FireSaveFinishedEvent(saveFinished, false);
                return;
            }

            // Same temp path as SaveAs, but the whole scene is always written here, never a single
            // node.
            string fileName =  GarreLor.ResFactory.Instance.GetCachePath(GarreLor.CachePath.Temp) + "/" + Guid + POSTFIX;
            SaveToLocalFile(fileName);
            List<string> allDependResIDS = new List<string>();
            // Dependencies are built as in a whole-scene SaveAs: registry BuildParams plus Lua
            // prefab guids.
            CollectFirstLevelSceneNodeResID(ref allDependResIDS);
            CollectLuaDependResIDS(ref allDependResIDS);

            List<ResTransfer.FileInfoData> fileList = new List<ResTransfer.FileInfoData>();
            ResTransfer.FileInfoData fileInfo = new ResTransfer.FileInfoData(fileName, ResTransfer.ResPlatform.UniWindow,
                ResTransfer.ResFileType.Configuration, ResTransfer.ResLod.PC, "",
                ResTransfer.ResStyle.Default);
            fileList.Add(fileInfo);
            // If GetResDetail fails, saveFinished is called with failure.
            ResTransfer.ResTransferCompontent.Instance.GetResDetail(BuildParam, (resourceData) =>
            {
                if (resourceData.IsSuccess)
                {
                    resourceData.SetDependResList(allDependResIDS);
                    ResTransfer.ResTransferCompontent.Instance
                    .UpdateResource(BuildParam, fileList, resourceData, result =>
                    {
                        if (!result.IsSuccess)
                        {
                            Logger.LogWarning(result.ErrorMsg);
                        }
                        FireSaveFinishedEvent(saveFinished, result.IsSuccess);
                    },"Org/nd");//存储到机构目录下
                }
                else
                {
                    Logger.LogWarning("Get Remote Resource Detail Failed!");
                    FireSaveFinishedEvent(saveFinished, false);
                }
            });

        }

        /// <summary>
        /// With IsNode true the given node is written as a non-root subtree; otherwise the root
        /// writes itself and node is ignored. The write happens inside XmlFileWriter's constructor.
        /// </summary>
        internal void SaveToLocalFile(string fileName, SceneNode node = null, bool IsNode = false)
        {
            if(IsNode)
            new XmlFileWriter(node, fileName, false);
            else
                new XmlFileWriter(this, fileName);
        }

        /// <summary>
        /// Adds the guid of every prefab in the agent preload registry, whether or not this scene
        /// uses it, skipping empty guids and ones already listed.
        /// </summary>
        internal void CollectLuaDependResIDS(ref List<string> dependsIDs)
        {
            // 各个预设实例上挂载的lua脚本包含的预置资源依赖
            foreach (var prefab in ActionSystemShell.AgentSystemPreLoad.singleton.GetAll())
            {
                string guid = prefab.Value.guid;
                if (!string.IsNullOrEmpty(guid) && !dependsIDs.Contains(guid))
                {
                    dependsIDs.Add(guid);
                }
            }
        }

        /// <summary>
        /// Adds each registered node's non-empty BuildParam once, in dictionary enumeration order.
        /// </summary>
        internal void CollectFirstLevelSceneNodeResID(ref List<string> dependsIDs)
        {
            foreach(var node in sceneNodes)
            {
                if(!string.IsNullOrEmpty(node.Value.BuildParam) && !dependsIDs.Contains(node.Value.BuildParam))
                {
                    dependsIDs.Add(node.Value.BuildParam);
                }
            }
        }

        protected override void ProtectedLoad(System.Object data = null)
        {
            // The scene is cleared first; if buildParam is empty, nothing is loaded and no finish
            // callback fires.
            BeginLoading();
            if (!string.IsNullOrEmpty(buildParam))
            {
                SceneFactory.Instance.Load(buildParam, OnLoadFinished ,OnLoadSceneProgress, this);
            }
        }

        // 从文件或者ND加载(高性能）
        internal void LoadFromLocalFile(string fileName, LoadMode mode)
        {
            // Unlike ProtectedLoad, it sets loading and not-successful and records the mode before
            // the asynchronous load starts.
            BeginLoading();
            IsLoading = true;
            isSuccess = false;
            this.mode = mode;
            SceneFactory.Instance.Load(fileName, OnLoadFinished, OnLoadSceneProgress, this);
        }

        // 从XmlDocument加载（低性能 只配合编辑器使用 其他方式禁用)
        internal void LoadFromMemory(XmlDocument xmlDoc, LoadMode mode)
        {
            BeginLoading();
            IsLoading = true;
            isSuccess = false;
            this.mode = mode;
            // The document is turned into its XML text and passed to the same factory Load that
            // file names go through.
            SceneFactory.Instance.Load(xmlDoc.OuterXml, OnLoadFinished, OnLoadSceneProgress, this);
        }

        private void OnLoadSceneProgress(float prgresss)
        {
            Progress = prgresss;
        }

        /// <summary>
        /// On success the loaded GameObject replaces the placeholder from BeginLoading; its name is
        /// read before RealObject is assigned and written back afterwards. On failure the
        /// placeholder stays and IsSuccess becomes false.
        /// </summary>
        private void OnLoadFinished(bool isSuccess, GameObject obj)
        {
            if (isSuccess && RealObject != obj)
            {
                string tmpName = obj.name;
                RealObject = obj;
                RealObject.name = tmpName;
            }
            IsSuccess = isSuccess;
        }

        private void OnLoadSceneFinishedEvent(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        /// <summary>
        /// True when no registered node is still loading, and also when the registry is empty.
        /// </summary>
        private bool AllSceneNodesLoaded()
        {
            bool loaded = true;
            foreach (var node in sceneNodes.Values)
            {
                if (node.IsLoading)
                {
                    loaded = false;
                    break;
                }
            }
            return loaded;
        }

        /// <summary>
        /// Destroys the children and any previously loaded factory root, empties the registry and
        /// infos, then creates a placeholder GameObject and resets progress to 0.
        /// </summary>
        private void BeginLoading()
        {
            foreach (var child in Children)
            {
                child.Destroy();
            }
            if (loadSceneData != null && loadSceneData.rootNode != null)
            {
                loadSceneData.rootNode.Destroy();
            }
            sceneNodes.Clear();
            infos.Clear();
            RealObject = new GameObject("3DP Loading...");
            Progress = 0;
        }

        /// <summary>
        /// The public add and remove forward to private events, so only this class can raise them
        /// and Destroy can clear them.
        /// </summary>
        public event InternalCreateEvent SceneNodeCreateEvent
        {
            add { SceneNodeCreateHandler += value; }
            remove { SceneNodeCreateHandler -= value; }
        }

        public event InternalDeleteEvent SceneNodeDeleteEvent
        {
            add { SceneNodeDeleteHandler += value; }
            remove { SceneNodeDeleteHandler -= value; }
        }

        public event InternalLoadSaveEvent SaveFinishedEvent
        {
            add { SaveFinishedHandler += value; }
            remove { SaveFinishedHandler -= value; }
        }

        private event InternalCreateEvent SceneNodeCreateHandler;
        private event InternalDeleteEvent SceneNodeDeleteHandler;
        private event InternalLoadSaveEvent SaveFinishedHandler;
        #endregion

        #region Public-Properties

        public List<SceneNode> SceneNodes
        {
            get { return sceneNodes.Values.ToList(); }
        }

        public Dictionary<string, string> Infos
        {
            get { return infos; }
        }

        /// <summary>
        /// Merges the base children with any ChildGuids found in the registry, adding each node
        /// only if the list does not already hold it.
        /// </summary>
        public override List<SceneNode> Children
        {
            get
            {
                List<SceneNode> children = base.Children;
                foreach (var childGuid in ChildGuids)
                {
                    if (IsContainSceneNode(childGuid))
                    {
                        SceneNode childNode = GetSceneNode(childGuid);

                        if (!children.Contains(childNode))
                        {
                            children.Add(childNode);
                        }
                    }
                }
                return children;
            }
        }

        public List<string> DependResourceIDs
        {
            get { return dependResourceIDs; }
            set { dependResourceIDs = value; }
        }

        #endregion

        public RootNode(SceneNodeType type) : base(type)
        {
            RealObject.name = NAME;
            // The root points at itself, so SetHierarchy's root comparison treats it as its own
            // scene.
            RootSceneNode = this;
        }

        #region InternalBase
        /// <summary>
        /// In Memory mode returns the cached list, adding its own buildParam once. Otherwise it
        /// rebuilds: own buildParam first, then each node's BuildParam, then the nested IDs,
        /// deduplicated, and caches the result. For a root "R" with one node "A" that depends on
        /// "B", the result is [R, A, B].
        /// </summary>
        public List<string> GetDependIDs()
        {
            if (mode == LoadMode.Memory)
            {
                if(buildParam != null && !dependResourceIDs.Contains(buildParam))
                {
                    dependResourceIDs.Add(buildParam);
                }
                return dependResourceIDs;
            }
            List<string> list = new List<string>();
            list.Add(buildParam);
            foreach(var node in SceneNodes)
            {
                if(!string.IsNullOrEmpty(node.BuildParam))
                {
                    list.Add(node.BuildParam);
                }
                if (node.Type == SceneNodeType.Link3DP || node.Type == SceneNodeType.Copy3DP)
                {
                    // Link3DP and Copy3DP nodes are treated as nested roots, and their IDs are
                    // gathered recursively.
                    RootNode tmp = node as RootNode;
                    List<string> tmpList = tmp.GetDependIDs();
                    for(int i = 0; i < tmpList.Count;i++)
                    {
                        if (!list.Contains(tmpList[i]))
                        {
                            list.Add(tmpList[i]);
                        }
                    }
                }
                else
                {
                    List<string> linkRes = node.GetDependResourceIDs();
                    if (linkRes != null)
                    {
                        for (int i = 0; i < linkRes.Count; i++)
                        {
                            if (!list.Contains(linkRes[i]))
                            {
                                list.Add(linkRes[i]);
                            }
                        }
                    }
                }
            }
            dependResourceIDs = list;
            return list;
        }

        public override void Load()
        {
            // Switches to Default before doing anything, so a second call does nothing; a Copy3DP
            // root is only marked successful.
            if (mode != LoadMode.Default)
            {
                mode = LoadMode.Default;
                if (Type == SceneNodeType.Copy3DP)
                {
                    IsSuccess = true;
                    return;
                }
                IsLoading = true;
                isSuccess = false;
                if (!string.IsNullOrEmpty(modelBuildParam))
                {
                    ProtectedLoad();
                }
                else
                {
                    if(loadSceneData != null)
                    {
                        // The progress counters are reset to the registered node count before each
                        // node starts loading.
                        loadSceneData.nodesReadAlready = 0;
                        loadSceneData.TotalNodesCount = SceneNodes.Count;
                    }
                    foreach (var node in SceneNodes)
                    {
                        node.Load();
                    }
                }
            }
        }

        public override void Unload()
        {
            // Only acts when not already in Memory mode.
            if(mode != LoadMode.Memory)
            {
                // The snapshot must come before the switch to Memory, because in Memory mode
                // GetDependIDs returns the cached list instead of walking the nodes.
                RootSceneNode.DependResourceIDs = RootSceneNode.GetDependIDs();
                mode = LoadMode.Memory;
                foreach (var node in SceneNodes)
                {
                    node.Unload();
                }
                base.Unload();
            }
        }

        /// <summary>
        /// Unions its own buildParam with every registered node's IDs, removing duplicates; own "R"
        /// plus a node's ["A","R"] gives ["R","A"]. It has no mode check and does not cache.
        /// </summary>
        public override List<string> GetDependResourceIDs()
        {
            List<string> list = new List<string>();
            if(buildParam != null)
            {
                list.Add(buildParam);
            }
            foreach(var node in sceneNodes.Values)
            {
                if(node.GetDependResourceIDs() != null)
                {
                    list = list.Union(node.GetDependResourceIDs()).ToList();
                }
            }
            return list;
        }

        public override void Destroy()
        {
            // After base teardown, the factory's loaded root is destroyed and every subscriber is
            // dropped, so no handler fires later.
            base.Destroy();
            if (loadSceneData != null && loadSceneData.rootNode != null)
            {
                loadSceneData.rootNode.Destroy();
            }
            SceneNodeCreateHandler = null;
            SceneNodeDeleteHandler = null;
            SaveFinishedHandler = null;
        }
        #endregion

        #region Helper
        private void FireCreateSceneNodeEvent(SceneNode sceneNode)
        {
            if (SceneNodeCreateHandler != null)
            {
                SceneNodeCreateHandler(sceneNode);
            }
        }

        private void FireDeleteSceneNodeEvent(SceneNode sceneNode)
        {
            if (SceneNodeDeleteHandler != null)
            {
                SceneNodeDeleteHandler(sceneNode);
            }
        }

        /// <summary>
        /// The per-call callback runs first, then subscribers, both with this root as the sender.
        /// </summary>
        private void FireSaveFinishedEvent(InternalLoadSaveEvent saveFinished, bool isSuccess)
        {
            if (saveFinished != null)
            {
                saveFinished(this, isSuccess);
            }
            if (SaveFinishedHandler != null)
            {
                SaveFinishedHandler(this, isSuccess);
            }
        }
        #endregion
    }
}
