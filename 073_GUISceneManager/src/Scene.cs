/*
 * Wraps one scene's root node and forwards the caller-facing API to it. Load and save requests go
 * to the root node, and its completion and unload events come back through private handlers that
 * raise them again with this Scene as the sender. Per-call callbacks given to Load, Save and
 * SaveAs are wrapped in lambdas that pass the Scene in place of the raw node. Node creation,
 * deletion and hierarchy changes go to the same root, and the GameObject overloads first map
 * objects to nodes through SceneUtil. The root is built in the constructor and destroyed in
 * Dispose, so every member that touches it needs a scene that has not been disposed.
 */
using System;
using ResTransfer;
using UnityEngine;

namespace GUISceneManager
{
    public class Scene : IDisposable
    {
        /// <summary>
        /// Internal: ScenePackage.CreateScene and DownloadResourceOfScene build scenes with a fresh
        /// guid. The root node is created here because every other member dereferences it.
        /// </summary>
        internal Scene(string guid)
        {
            SceneID = guid;
            CreateRootSceneNode();
        }

        /// <summary>
        /// Builds the root as a Link3DP node and expects the factory to return a RootNode. Any
        /// other type makes the as-cast null, and the next line then throws. The three
        /// subscriptions are what make the scene-level load, save and unload events fire. The
        /// SceneDescriptor created last subscribes to the root's node create and delete events.
        /// </summary>
        private void CreateRootSceneNode()
        {
            RootSceneNode = SceneNodeFactory.CreateSceneNode(SceneNodeType.Link3DP) as RootNode;
            RootSceneNode.IsSceneRoot = true;
            RootSceneNode.InternalLoadFinished += OnLoadSceneFinished;
            RootSceneNode.SaveFinishedEvent += OnSaveSceneFinished;
            RootSceneNode.UnloadEvent += OnSceneUnloaded;
            Root = new SceneDescriptor(RootSceneNode);
        }

        /// <summary>
        /// Each public event keeps its subscribers in a private delegate field. The On handlers
        /// invoke these fields directly, and Dispose drops all subscribers by assigning null.
        /// </summary>
        private LoadSaveSceneEvent LoadSceneFinishedHandler;
        public event LoadSaveSceneEvent LoadSceneFinishedEvent
        {
            add { LoadSceneFinishedHandler += value; }
            remove { LoadSceneFinishedHandler -= value; }
        }

        private LoadSaveSceneEvent SaveSceneFinishedHandler;
        public event LoadSaveSceneEvent SaveSceneFinishedEvent
        {
            add { SaveSceneFinishedHandler += value; }
            remove { SaveSceneFinishedHandler -= value; }
        }

        private LoadSaveSceneEvent UnloadSceneFinishedHandler;
        public event LoadSaveSceneEvent UnloadSceneFinishedEvent
        {
            add { UnloadSceneFinishedHandler += value; }
            remove { UnloadSceneFinishedHandler -= value; }
        }

        private BeforeSerialzationEvent BeforeSerializationHandler;
        public event BeforeSerialzationEvent BeforeSerializationEvent
        {
            add { BeforeSerializationHandler += value; }
            remove { BeforeSerializationHandler -= value; }
        }

        private AfterDeserializationEvent AfterDeserializationHandler;
        public event AfterDeserializationEvent AfterDeserializationEvent
        {
            add { AfterDeserializationHandler += value; }
            remove { AfterDeserializationHandler -= value; }
        }

        /// <summary>
        /// Raised by the root's InternalLoadFinished. The scene-level load event runs before
        /// AfterDeserialization, so load listeners see the result first. Both run on success and on
        /// failure, because isSuccess is only passed through and never checked.
        /// </summary>
        private void OnLoadSceneFinished(SceneNode sceneNode, bool isSuccess)
        {
            if (LoadSceneFinishedHandler != null)
            {
                LoadSceneFinishedHandler(this, isSuccess);
            }
            if (AfterDeserializationHandler != null)
            {
                AfterDeserializationHandler();
            }
        }

        private void OnSaveSceneFinished(SceneNode sceneNode, bool isSuccess)
        {
            if (SaveSceneFinishedHandler != null)
            {
                SaveSceneFinishedHandler(this, isSuccess);
            }
        }

        /// <summary>
        /// The root's unload event carries no result, so the scene always reports true.
        /// </summary>
        private void OnSceneUnloaded()
        {
            if (UnloadSceneFinishedHandler != null)
            {
                UnloadSceneFinishedHandler(this, true);
            }
        }

        /// <summary>
        /// Not cached: each read returns the root node's current BuildParam.
        /// </summary>
        public string ResID { get { return RootSceneNode.BuildParam; } }

        public LoadMode Mode { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Load a existed scene file from server.
        /// </summary>
        /// <param name="resID">Server scene file's resource id</param>
        /// <param name="loadFinished">callback after loading</param>
        public void Load(string resID, LoadMode mode = LoadMode.Default,
            LoadSaveSceneEvent loadFinished = null,
            LoadSceneProgressEvent progressUpdated = null)
        {
            // The caller's loadFinished receives this Scene instead of the node, and
            // ClearLoadSaveProgressEvent is called on the root after it. Progress reports also
            // pass the Scene, and only when a progressUpdated delegate was given.
            RootSceneNode.Load(resID, mode,
                (sceneNode, isSuccess) =>
                {
                    if (loadFinished != null)
                    {
                        loadFinished(this, isSuccess);
                    }
                    RootSceneNode.ClearLoadSaveProgressEvent();
                },
                sceneNode =>
                {
                    if (progressUpdated != null)
                    {
                        progressUpdated(this);
                    }
                });
        }

        /// <summary>
        /// Load scene file from local path.
        /// </summary>
        public void LoadFromLocalFile(string fileName, LoadMode mode = LoadMode.Default)
        {
            RootSceneNode.LoadFromLocalFile(fileName, mode);
        }

        /// <summary>
        /// Load scene from memory xml document.
        /// </summary>
        public void LoadFromMemory(System.Xml.XmlDocument sceneDoc)
        {
            // A freshly constructed XmlDocument has no child nodes, so an empty document is
            // rejected with a warning and never reaches the root. The load mode here is always
            // LoadMode.Default.
            if (sceneDoc.ChildNodes.Count == 0)
            {
                Logger.LogWarning("Please Invoke SaveToMemory() First!");
                return;
            }

            RootSceneNode.LoadFromMemory(sceneDoc, LoadMode.Default);
        }

        /// <summary>
        /// Save scene as a new scene on server.
        /// </summary>
        public void SaveAs(ResourceInfoData resData, LoadSaveSceneEvent saveFinished = null)
        {
            // BeforeSerialization subscribers run synchronously before the root starts saving, so
            // any state they write into nodes is in place when serialization begins.
            if (BeforeSerializationHandler != null)
            {
                BeforeSerializationHandler();
            }
            RootSceneNode.SaveAs(resData, (sceneNode, isSuccess) =>
            {
                if (saveFinished != null)
                {
                    saveFinished(this, isSuccess);
                }
            });
        }

        /// <summary>
        /// Save current scene to server.
        /// </summary>
        public void Save(LoadSaveSceneEvent saveFinished = null)
        {
            // Same order as SaveAs: the BeforeSerialization handlers run first, then the root
            // saves.
            if (BeforeSerializationHandler != null)
            {
                BeforeSerializationHandler();
            }
            RootSceneNode.Save((sceneNode, isSuccess) =>
            {
                if (saveFinished != null)
                {
                    saveFinished(this, isSuccess);
                }
            });
        }

        /// <summary>
        /// Save scene to local file.
        /// </summary>
        public void SaveToLocalFile(string fileName)
        {
            RootSceneNode.SaveToLocalFile(fileName);
        }

        /// <summary>
        /// Save scene to memory
        /// </summary>
        /// <returns></returns>
        public System.Xml.XmlDocument SaveToMemory()
        {
            // The document starts empty and is handed to the XmlMemoryWriter together with the
            // root node. That same instance is returned, and it is the kind of document
            // LoadFromMemory accepts.
            System.Xml.XmlDocument sceneDoc = new System.Xml.XmlDocument();
            XmlMemoryWriter xmlWriter = new XmlMemoryWriter(RootSceneNode, sceneDoc);
            return sceneDoc;
        }


        public void UpdateSceneFileInfo(ResourceInfoData data, LoadSaveSceneEvent updateFinished = null)
        {
            // The update goes straight to the ResTransferCompontent singleton, keyed by
            // data.ResourceID. updateFinished is only ever called with true, and only when the
            // returned resource info is non-null, so a null result produces no callback at all.
            ResTransferCompontent.Instance.UpdateResourceInfo(data.ResourceID, data, (resInfor) =>
            {
                if (resInfor != null)
                {
                    if (updateFinished != null)
                    {
                        updateFinished(this, true);
                    }
                }
            });
        }

        /// <summary>
        /// Create a new SceneNode in this scene.
        /// </summary>
        /// <returns>The node dummy.</returns>
        public SceneNodeDescriptor CreateSceneNode(string buildParam, SceneNodeType type,
            SceneNodeLoadSaveEvent loadFinished = null, SceneNodeProgressEvent progressUpdated = null,
            string guid = null, System.Object data = null)
        {
            // A null from the root's CreateSceneNode skips loading and returns null. A null guid
            // is passed through to the root unchanged.
            SceneNode sceneNode = RootSceneNode.CreateSceneNode(type, guid);
            if (sceneNode != null)
            {
                // The node is parented under the root's GameObject before loading starts. It loads
                // with the root's mode, so its mode matches the scene's.
                RootSceneNode.SetHierarchy(RootSceneNode.RealObject, sceneNode);
                sceneNode.Load(buildParam, RootSceneNode.mode,
                        (node, isSuccess) =>
                        {
                            if (loadFinished != null)
                            {
                                loadFinished(SceneUtil.SceneNode2Descriptor(node), isSuccess);
                            }
                        },
                        (node) =>
                        {
                            if (progressUpdated != null)
                            {
                                progressUpdated(SceneUtil.SceneNode2Descriptor(node));
                            }
                        }, data);

                // Returned at once while loading continues. The load and progress callbacks later
                // receive descriptors for the same node.
                return SceneUtil.SceneNode2Descriptor(sceneNode);
            }

            return null;
        }

        /// <summary>
        /// 替换一个SceneNode
        /// </summary>
        /// <param name="guid">Guid.</param>
        /// <param name="buildParam">Build parameter.</param>
        /// <param name="type">Type.</param>
        /// <param name="loadFinished">Load finished.</param>
        /// <param name="progressUpdated">Progress updated.</param>
        public SceneNodeDescriptor ReplaceSceneNode(string guid, string buildParam, SceneNodeType type,
            SceneNodeLoadSaveEvent loadFinished = null, SceneNodeProgressEvent progressUpdated = null)
        {
            // Unlike CreateSceneNode, the replacement loads with its own mode rather than the
            // root's, SetHierarchy is not called, and no data argument is passed. When the root
            // returns null no load starts, but the null is still handed to SceneNode2Descriptor.
            SceneNode sceneNode = RootSceneNode.ReplaceSceneNode(guid, type);
            if (sceneNode != null)
            {
                sceneNode.Load(buildParam, sceneNode.mode,
                          (node, isSuccess) =>
                          {
                              if (loadFinished != null)
                              {
                                  loadFinished(SceneUtil.SceneNode2Descriptor(node), isSuccess);
                              }
                          },
                          (node) =>
                          {
                              if (progressUpdated != null)
                              {
                                  progressUpdated(SceneUtil.SceneNode2Descriptor(node));
                              }
                          });
            }
            return SceneUtil.SceneNode2Descriptor(sceneNode);
        }

        /// <summary>
        /// Load a SceneNode from it's resource file. If include children, importantly, 
        /// Create children first, then invoke this method to load them all, named isRecursive.
        /// </summary>
        /// <returns><c>true</c>, if scene node was loaded, <c>false</c> otherwise.</returns>
        [Obsolete("此方法已转移到: SceneNodeDescriptor.Load(bool isRecursive)", false)]
        public void LoadSceneNode(string guid, bool isRecursive = false)
        {
            // Loads the node first, then, when isRecursive is set, loads each child by guid
            // through this same method, so every level is checked against the scene again. A child
            // that is not in the scene logs a warning and its subtree is skipped, while its
            // siblings still load.
            if (!RootSceneNode.IsContainSceneNode(guid))
            {
                Logger.LogWarning(string.Format("SceneNode with {0} not existed in this scene, Operation Denied!", guid));
                return;
            }
            SceneNode sceneNode = RootSceneNode.GetSceneNode(guid);
            sceneNode.Load();
            if (isRecursive)
            {
                for (int i = 0; i < sceneNode.ChildGuids.Count; i++)
                {
                    LoadSceneNode(sceneNode.ChildGuids[i], isRecursive);
                }
            }
        }

        /// <summary>
        /// Unload a SceneNode. But it won't be destroyed.
        /// </summary>
        /// <returns><c>true</c>, if scene node was unloaded, <c>false</c> otherwise.</returns>
        [Obsolete("此方法已转移到: SceneNodeDescriptor.Unload(bool isRecursive)", false)]
        public void UnloadSceneNode(string guid, bool isRecursive = false)
        {
            if (!RootSceneNode.IsContainSceneNode(guid))
            {
                Logger.LogWarning(string.Format("SceneNode with {0} not existed in this scene, Operation Denied!", guid));
                return;
            }
            SceneNode sceneNode = RootSceneNode.GetSceneNode(guid);
            // Mirrors LoadSceneNode: the parent unloads before its children, with the same
            // containment check and warning at every level.
            sceneNode.Unload();
            if (isRecursive)
            {
                for (int i = 0; i < sceneNode.ChildGuids.Count; i++)
                {
                    UnloadSceneNode(sceneNode.ChildGuids[i], isRecursive);
                }
            }
        }

        /// <summary>
        /// Delete a SceneNode
        /// </summary>
        public void DeleteSceneNode(string guid)
        {
            RootSceneNode.DeleteSceneNode(guid);
        }

        /// <summary>
        /// Delete a SceneNode
        /// </summary>
        public void DeleteSceneNode(UnityEngine.GameObject obj)
        {
            // The GameObject overloads look the node up with SceneUtil.FindSceneNode and read its
            // Guid directly, so the object must belong to a scene node.
            RootSceneNode.DeleteSceneNode(SceneUtil.FindSceneNode(obj).Guid);
        }

        public void DeleteChildrenOf(string parentGuid)
        {
            RootSceneNode.DeleteChildrenOf(parentGuid);
        }

        public void DeleteChildrenOf(UnityEngine.GameObject parent)
        {
            RootSceneNode.DeleteChildrenOf(SceneUtil.FindSceneNode(parent).Guid);
        }

        public void SetInfo(string key, string info)
        {
            RootSceneNode.SetInfo(key, info);
        }

        /// <summary>
        /// Sets the hierarchy.
        /// </summary>
        /// <param name="parent">Parent.</param>
        /// <param name="child">Child.</param>
        /// <param name="worldPositionStays">If set to <c>true</c> world position stays.</param>
        public void SetHierarchy(UnityEngine.GameObject parent, UnityEngine.GameObject child, bool worldPositionStays = true)
        {
            // A GUI-type parent switches off GameObject reparenting, and any other parent type
            // keeps the default of true. Example: for a parent node of type GUI, the four-argument
            // overload runs with setGameObjectHierarchy false.
            bool setGameObjectHierarchy = true;
            SceneNode p = SceneUtil.FindSceneNode(parent);
            if (p.Type == SceneNodeType.GUI)
            {
                setGameObjectHierarchy = false;
            }
            SetHierarchy(parent, child, worldPositionStays, setGameObjectHierarchy);
        }

        public void SetHierarchy(UnityEngine.GameObject parent, UnityEngine.GameObject child,
            bool worldPositionStays = true, bool setGameObjectHierarchy = true)
        {
            // Reparents the child's node under the parent through the root first. Then, for a GUI
            // parent only, the custom factory registered for that type is looked up. If that
            // factory has a public OnAddChildEvent method, it is invoked by reflection with the
            // parent's RealObject and the child GameObject.
            RootSceneNode.SetHierarchy(parent, SceneUtil.FindSceneNode(child), worldPositionStays, setGameObjectHierarchy);

            SceneNode p = SceneUtil.FindSceneNode(parent);
            if (p.Type == SceneNodeType.GUI)
            {
                var customTypeFactory = CustomTypeLoader.FindFactory<CustomTypeInterface.ICustomTypeFactory>(p.Type);
                if (customTypeFactory != null)
                {
                    var type = customTypeFactory.GetType();
                    var methodInfo = type.GetMethod("OnAddChildEvent");
                    if (methodInfo != null)
                    {
                        methodInfo.Invoke(customTypeFactory, new object[] { p.RealObject, child });
                    }
                }
            }
        }

        /// <summary>
        /// Dispose scene manager. Please DO NOT invoke this method independently! It has to be invoked 
        /// when the scene being unloaded in SceneManager.
        /// </summary>
        public void Unload()
        {
            // Only unloads the root. Unlike Dispose, the node and all subscribers stay in place.
            RootSceneNode.Unload();
        }

        /// <summary>
        /// Destroys the root and clears every event's subscribers. RootSceneNode is null
        /// afterwards, so any later call that reaches it throws NullReferenceException. SceneID
        /// stays set, which ScenePackage.OnPreloadSceneFinished relies on when it removes a scene
        /// after disposing it.
        /// </summary>
        public void Dispose()
        {
            RootSceneNode.Destroy();
            RootSceneNode = null;

            LoadSceneFinishedHandler = null;
            SaveSceneFinishedHandler = null;
            UnloadSceneFinishedHandler = null;
            BeforeSerializationHandler = null;
            AfterDeserializationHandler = null;
        }

        /// <summary>
        /// ScenePackage.CreateScene uses SceneID as the dictionary key. Root is the descriptor that
        /// wraps RootSceneNode.
        /// </summary>
        public string SceneID;
        public SceneDescriptor Root;

        /// <summary>
        /// Internal so that SceneNodeDescriptor.Scene can compare it by reference to find which
        /// Scene owns a node.
        /// </summary>
        internal RootNode RootSceneNode;
    }
}
