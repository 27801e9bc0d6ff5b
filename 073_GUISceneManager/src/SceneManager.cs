/*
 * Process-wide registry of scene packages keyed by generated GUID strings, through which scenes
 * are created, loaded, found and deleted. CreatePackage registers a package and relays its
 * default-scene and scene create/delete events to the manager's own events. Lookups by GameObject,
 * guid or scene id walk every package in turn. Creation, loading, FindScene, SceneInfoList and
 * GetScenePackage work on the first package and, through CheckPackageInstanceCount, require
 * exactly one to be registered. Node deletion events are not raised here; other code calls the
 * Send methods to fan them out.
 */
using Welrazo.MessageHelper;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Tomato.AgentFramework;
using System.Diagnostics;

namespace GUISceneManager
{
    public class SceneManager
    {
        #region Singleton
        private static readonly object locker = new object();
        /// <summary>
        /// Volatile with double-checked locking in Instance, so the constructor runs once even when
        /// threads race on first access.
        /// </summary>
        private static volatile SceneManager instance = null;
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
        #endregion

        /// <summary>
        /// Keys are the GUID strings returned by CreatePackage.
        /// </summary>
        private Dictionary<string, ScenePackage> scenePackages = new Dictionary<string, ScenePackage>();
        public List<ScenePackage> PackageInsts
        {
            get
            {
                // Copies the values on every read, so callers may remove packages while iterating
                // the result; with one package, index 0 is that package.
                return new List<ScenePackage>(scenePackages.Values);
            }
        }

        /// <summary>
        /// Plain delegate field, called with the new package before DefaultScene is taken from it
        /// and before its events are relayed.
        /// </summary>
        public PackageCreated PackageCreatedEvent;

        /// <summary>Raised when a package's default scene changes; DefaultScene already holds the new one.</summary>
        public event DefaultSceneEvent DefaultSceneChangedEvent;
        /// <summary>Raised when a package creates a scene (CreateScene), with its id.</summary>
        public event CreateDeleteSceneEvent SceneCreatedEvent;
        /// <summary>Raised when a package deletes or unloads a scene, with its id.</summary>
        public event CreateDeleteSceneEvent SceneDeletedEvent;

        /// <summary>Every scene of every package.</summary>
        public List<Scene> Scenes
        {
            get
            {
                var scenes = new List<Scene>();
                // Concatenated in PackageInsts order.
                foreach (var package in PackageInsts) scenes.AddRange(package.Scenes);
                return scenes;
            }
        }

        /// <summary>The scene of this id in any package, or null.</summary>
        public Scene GetScene(string sceneID)
        {
            // Returns the first package's match.
            foreach (var package in PackageInsts)
            {
                var scene = package.GetScene(sceneID);
                if (scene != null) return scene;
            }
            return null;
        }

        /// <summary>
        /// 默认Scene
        /// </summary>
        public Scene DefaultScene;

        private SceneManager() 
        {
            // Called once, from the first Instance access, before any package exists.
            CustomTypeLoader.CheckFactoryAssembly();
        }

        /// <summary>
        /// 在每一个layoutUI中创建
        /// </summary>
        public string CreatePackage()
        {
            ScenePackage packageInstance = new ScenePackage();
            // A fresh GUID per call, so the Add on the next line does not collide with an existing
            // key.
            string packageID = Guid.NewGuid().ToString();
            scenePackages.Add(packageID, packageInstance);

            if (PackageCreatedEvent != null)
            {
                PackageCreatedEvent(packageInstance);
            }

            DefaultScene = packageInstance.DefaultScene;
            // Keeps DefaultScene in step with this package; with several packages it holds the
            // default of whichever package was created or changed its default last.
            packageInstance.DefaultSceneChangedEvent += ()=> { DefaultScene = packageInstance.DefaultScene; };
            // The package's scene events reach the manager's listeners (118, 017), after DefaultScene
            // has followed the package.
            packageInstance.DefaultSceneChangedEvent += () => { DefaultSceneChangedEvent?.Invoke(); };
            packageInstance.SceneCreatedEvent += (guid) => { SceneCreatedEvent?.Invoke(guid); };
            packageInstance.SceneDeletedEvent += (guid) => { SceneDeletedEvent?.Invoke(guid); };
            return packageID;
        }

        /// <summary>
        /// 获取该packageID所属的package
        /// </summary>
        public ScenePackage GetPackageInst(string packageID)
        {
            // Returns null for an unknown id instead of throwing.
            if(scenePackages.ContainsKey(packageID))
            {
                return scenePackages[packageID];
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// 清理当前ui把依附的场景对象
        /// </summary>
        public void DeleteScenePackage(string  packageID)
        {
            if (scenePackages.ContainsKey(packageID))
            {
                // Clears the package's scenes first, then drops it from the registry.
                scenePackages[packageID].Clear();
                RemoveScenePackage(packageID);
            }
         }

        /// <summary>
        /// 只清理掉scenePackage引用关系
        /// </summary>
        public void RemoveScenePackage(string packageID)
        {
            if (scenePackages.ContainsKey(packageID))
            {
                // The package itself is left untouched, along with the handlers CreatePackage
                // attached to it.
                scenePackages.Remove(packageID);
            }
        }

        /// <summary>
        /// 退出时，必须要清理已经缓存的所有的场景对象，不然在进入下一节课不然所有的对象都会失效掉
        /// </summary>
        public void ClearAllScenePackages()
        {
            // Drops every package without calling its Clear, unlike Clear() below, which clears
            // each package but keeps it registered.
            scenePackages.Clear();
        }

        public SceneNodeDescriptor FindSceneNode(GameObject go)
        {
            // Throws when no package knows the object, so a returned value is a match.
            if (go == null) throw new System.ArgumentNullException("go");
            foreach (var packageInstance in PackageInsts)
            {
                var node = packageInstance.FindSceneNode(go);
                if (node != null) return node;
            }
            throw new System.Exception("not found scene node");
        }

        public SceneNodeDescriptor GetSceneNodeDescriptor(GameObject go) 
        {
            if (go == null) throw new System.ArgumentNullException("go");
			// Resolves through SceneUtil from the object itself, without consulting the packages.
			return SceneUtil.SceneNode2Descriptor(SceneUtil.FindSceneNode(go));
        }

		public GameObject FindSceneNode(GameObject parent, string childGuid)
		{   
            // The timing is logged only on the not-found path; a found child returns before the
            // log line.
            var sw = new Stopwatch();
            sw.Start();
            if (parent == null) throw new System.ArgumentNullException("parent");
            if (string.IsNullOrEmpty(childGuid)) throw new System.ArgumentNullException("childGuid");

            foreach (var packageInstance in PackageInsts)
            {
                // Packages that don't hold the parent are skipped; the search covers the parent
                // node's SceneRoot descriptor, and the first package with a match wins.
                var parentNode = packageInstance.FindSceneNode(parent);
                if (parentNode == null) continue;
                var childSceneNode = SearchSceneNode(parentNode.SceneRoot, childGuid);
                if (childSceneNode != null) return childSceneNode.RealObject;
            }

            UnityEngine.Debug.Log(string.Format("FindSceneNode {0}--{1} cost:{2}", parent, childGuid, sw.ElapsedMilliseconds));
            return null;
		}

		public GameObject FindGameObject(string guid)
		{
            if (string.IsNullOrEmpty(guid)) throw new System.ArgumentNullException("guid");
            foreach (var packageInstance in PackageInsts)
            {
                foreach (var scene in packageInstance.Scenes)
                {
                    // Searches from each scene's root node, so nodes of every scene in every
                    // package are candidates.
                    var findnode = scene.RootSceneNode.GetSceneNode(guid);
                    if(findnode != null)
                    {
                        return findnode.RealObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the RootNode hosting a tagged object: the node itself when it is a RootNode,
        /// otherwise its RootSceneNode. Throws rather than returning null on a missing tag, node or
        /// root.
        /// </summary>
        RootNode FindHostScene(GameObject agentOwner)
        {
            if (agentOwner == null) throw new System.ArgumentNullException("agentOwner");
            var tag = agentOwner.GetComponent<SceneNodeTagComponent>();
            if (tag == null) throw new System.Exception("agentOwner is Null , or is not SceneNode !");
            var node = tag.SceneNode;
            if (node == null)
            {
                throw new Exception("SceneNode is Null !");
            }

            if (node is RootNode)
                return node as RootNode;
            else
            {
                var root = node.RootSceneNode;
                if (root == null)
                {
                    throw new Exception("RootSceneNode is Null");
                }
                return root;
            }            
        }

        public void Clear()
        {
            // Clears each package but leaves all of them registered.
            foreach (var item in PackageInsts)
            {
                item.Clear();
            }
        }

        public Scene CreateScene(bool isDefaultScene)
        {
            // Throws unless exactly one package is registered, which gives PackageInsts[0] below a
            // single meaning.
            CheckPackageInstanceCount();

            Scene scene =  PackageInsts[0].CreateScene(isDefaultScene);

            // worldPositionStays is true, so the scene root keeps its world position when moved
            // under the package's root.
            scene.Root.RealObject.transform.SetParent(PackageInsts[0].Root.transform, true);

            return scene;
            
        }

        public Scene CreateScene(bool isDefaultScene, LoadMode mode, string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName)) throw new System.ArgumentNullException("sceneName");
            Scene scene = CreateScene(isDefaultScene);
            // Name and Mode are set after the base overload has created and parented the scene,
            // then a matching SceneInfo is recorded so FindSceneInfo and Load can find it by id.
            scene.Mode = mode;
            scene.Name = sceneName;
            PackageInsts[0].SceneInfoList.Add(new SceneInfo() { SceneID = scene.SceneID, SceneName = sceneName, Mode = mode });

            return scene;
        }

        public event SceneNodeBeginDeleteEvent SceneNodeBeforeDeleteEvent;
        public void SendBeforeDeleteSceneNodeEvent(SceneNodeDescriptor node)
        {
            // Both Send methods raise their event only when a handler is attached, passing the
            // node through unchanged.
            if (SceneNodeBeforeDeleteEvent != null)
                SceneNodeBeforeDeleteEvent(node);
        }
        public event SceneNodeBeginDeleteEvent SceneNodeDeleteEvent;
        public void SendDeleteSceneNodeEvent(SceneNodeDescriptor node)
        {
            if (SceneNodeDeleteEvent != null)
                SceneNodeDeleteEvent(node);
        }

        SceneNodeDescriptor SearchSceneNode(SceneDescriptor scene, string guid)
        {
            // Depth-first, pre-order: each node's guid is checked before descending into it.
            // Example: nodes [A, B] with B a SceneDescriptor holding C; searching C's guid misses
            // A, misses B, then recurses into B and returns C.
            for (int i = 0; i < scene.SceneNodes.Count; i++)
            {
                if (scene.SceneNodes[i].Guid == guid)
                {
                    return scene.SceneNodes[i];
                }
                if (scene.SceneNodes[i] is SceneDescriptor)
                {
                    var found = SearchSceneNode(scene.SceneNodes[i] as SceneDescriptor, guid);
                    if (found != null) return found;
                }
            }
            return null;
        }

        public Scene FindScene(string sceneID)
        {
            if (string.IsNullOrEmpty(sceneID)) throw new System.ArgumentNullException("sceneID");
            CheckPackageInstanceCount();
            // Searches only the single package, unlike GetScene, which walks all packages.
            return PackageInsts[0].GetScene(sceneID);
        }

        public List<SceneInfo> SceneInfoList
        {
            get
            {
                CheckPackageInstanceCount();
                return PackageInsts[0].SceneInfoList;
            }
        }

        public void Load(string sceneID, LoadSaveSceneEvent loadFinished = null, LoadSceneProgressEvent progressUpdated = null)
        {
            if (string.IsNullOrEmpty(sceneID)) throw new System.ArgumentNullException("sceneID");
            CheckPackageInstanceCount();

            // Throws when the id has no SceneInfo; the resource id to load comes from that entry.
            var sceneInfo = FindSceneInfo(sceneID);
            Scene scene = new Scene(sceneID) {Name  = sceneInfo.SceneName, Mode = LoadMode.Default };
            // Broadcasts the scene id to message listeners when the scene reports its load
            // finished, whatever the success flag.
            scene.LoadSceneFinishedEvent += (Scene page, bool success) =>
            {
                MessageHelper.BroadcastMsg("LoadAllSceneNodeFinished", page.SceneID);
            };
            scene.Load(sceneInfo.ResourceID, LoadMode.Default, (Scene s, bool isSuccess) => {
                // Reparents the loaded root under the package root before handing the scene and
                // its result to the caller's loadFinished.
                s.Root.RealObject.transform.SetParent(PackageInsts[0].Root.transform, true);
                if (loadFinished != null)
                    loadFinished(s, isSuccess);
            }, progressUpdated);

            // The scene is registered right after scene.Load is started, not from its callback.
            PackageInsts[0].AddScene(sceneID, scene);
        }

        public SceneInfo FindSceneInfo(string sceneID)
        {
            // Reads the first package without the count check; Load runs that check first.
            foreach (var item in PackageInsts[0].SceneInfoList)
            {
                if (item.SceneID == sceneID) return item;
            }
            throw new Exception(string.Format("not found scene info guid:{0}", sceneID));
        }

        public void DeleteScene(GameObject GUIRoot)
        {
            if (GUIRoot == null) throw new System.ArgumentNullException("GUIRoot");
            foreach (var packageInstance in PackageInsts)
            {
                foreach (var scene in packageInstance.Scenes)
                {
                    // Matches by the scene's root GameObject.
                    if (scene.Root.RealObject == GUIRoot)
                    {
                        // Deletion goes through the package that held the scene. The break leaves
                        // only the inner loop.
                        packageInstance.DeleteScene(scene);
                        break;
                    }
                }
            }
        }

        /// <summary>Deletes the scene (101's wrappers delete their own scene so).</summary>
        public void DeleteScene(Scene scene)
        {
            // Same as deleting by the scene's id.
            DeleteScene(scene.SceneID);
        }

        public void DeleteScene(string sceneID)
        {
            if (string.IsNullOrEmpty(sceneID)) throw new System.ArgumentNullException("sceneID");
            foreach (var packageInstance in PackageInsts)
            {
                foreach (var scene in packageInstance.Scenes)
                {
                    if (scene.SceneID == sceneID)
                    {
                        packageInstance.DeleteScene(scene);
                        break;
                    }
                }
            }
        }

        public void UnloadScene(string sceneID)
        {
            if (string.IsNullOrEmpty(sceneID)) throw new System.ArgumentNullException("sceneID");
            foreach (var packageInstance in PackageInsts)
            {
                // Unlike DeleteScene, stops at the first package holding the id, leaving the outer
                // loop too.
                if (packageInstance.IsContainScene(sceneID))
                {
                    packageInstance.UnloadScene(sceneID);
                    break;
                }
            }
        }

        public ScenePackage GetScenePackage()
        {
            CheckPackageInstanceCount();
            return PackageInsts[0];
        }

        public void SetSetSiblingIndex(GameObject go, int index)
        {
                if (go == null) throw new System.ArgumentNullException("go");
                if (index < 0) throw new System.ArgumentOutOfRangeException("index", index, "index 必须 >= 0");
                // FindSceneNode throws when no package knows the object.
                var node = FindSceneNode(go);
                if (node == null) throw new System.NullReferenceException(string.Format("没找到对应的SceneNode， GameObject Name:{0}", go.name));
                var parentNode = node.Parent;
                if (parentNode == null) throw new System.NullReferenceException("没找到该SceneNode的父节点");
                // Moves the Unity transform first, then mirrors the move in the parent's scene
                // node through MoveChild, so the scene model follows the new sibling order.
                go.transform.SetSiblingIndex(index);
                var child = SceneUtil.GetSceneNode(go);
                parentNode.SceneNode.MoveChild(child.Guid, index);
        }

        void CheckPackageInstanceCount()
        {
            if(PackageInsts.Count != 1)
            {
                // The message says that while editing only one UI zip package may be open, hence
                // exactly one package instance.
                throw new System.Exception(string.Format("在编辑态下，只允许编辑一个ui的zip包， 所以只能有一个PackageInstance实例, count:{0}", PackageInsts.Count));
            }
        }
    }
}
