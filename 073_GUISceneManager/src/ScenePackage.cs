/*
 * Owns a set of scenes keyed by generated guids, the choice of default scene, a list of SceneInfo
 * entries and a root GameObject named GUI. Scenes are created, deleted or unloaded here, and each
 * change raises an event. Packages are loaded by ScenesLoader and saved by ScenesPacker, guarded
 * by a flag so that only one such operation runs at a time. The per-call callbacks and the
 * package-wide events are fed from the same lambdas. A separate dictionary holds scenes that are
 * loaded only to fetch their resources and are disposed as soon as their load reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using ResTransfer;
using System.IO;

namespace GUISceneManager
{
    public class ScenePackage
    {
        public event DefaultSceneEvent DefaultSceneChangedEvent;
        public event CreateDeleteSceneEvent SceneCreatedEvent;
        public event CreateDeleteSceneEvent SceneDeletedEvent;
        public event LoadSavePackageEvent PackageLoadedEvent;
        public event LoadSavePackageEvent PackageSavedEvent;
        public event PackageProgressEvent PackageProgressEvent;

        /// <summary>
        /// Fires DefaultSceneChangedEvent only when the reference actually changes, so assigning
        /// null twice raises it once.
        /// </summary>
        public Scene DefaultScene
        {
            get { return defaultScene; }
            set
            {
                if (defaultScene != value)
                {
                    defaultScene = value;
                    if (DefaultSceneChangedEvent != null)
                    {
                        DefaultSceneChangedEvent();
                    }
                }
            }
        }
        /// <summary>
        /// A fresh copy of the values on every read: removing items from it does not remove scenes,
        /// and each read allocates a new list.
        /// </summary>
        public List<Scene> Scenes { get { return new List<Scene>(scenes.Values); } }
        public List<SceneInfo> SceneInfoList { get; set; } = new List<SceneInfo>();
        public GameObject Root { get; private set; }

        private Scene defaultScene = null;
        private Dictionary<string, Scene> scenes = new Dictionary<string, Scene>();
        /// <summary>
        /// True from the start of LoadPackage or SavePackage until that operation's finish callback
        /// runs. While it is set, both methods log a warning and return without calling either
        /// callback.
        /// </summary>
        private bool isPackageDoing = false;

        /// <summary>
        /// 预加载资源，用于分包加载资源。
        /// </summary>
        private Dictionary<string, Scene> preloadScenes = new Dictionary<string, Scene>();

        /// <summary>
        /// 构造函数。
        /// </summary>
        public ScenePackage()
        {
            // Creates the GameObject at once, so the constructor must run on Unity's main thread.
            // Directory here is the property below, which hides System.IO.Directory inside this
            // class. The path is persistentDataPath combined with temp/ and a new guid; nothing
            // here creates the folder.
            Root = new GameObject("GUI");
            Guid guid = Guid.NewGuid();
            string tempPath = Path.Combine(Application.persistentDataPath, "temp/" + guid);
            Directory = tempPath;
        }
        /// <summary>
        /// 在Package中创建新场景。
        /// </summary>
        /// <param name="isDefaultScene">是否设置为默认场景。</param>
        /// <returns></returns>
        public Scene CreateScene(bool isDefaultScene = false)
        {
            // Dictionary.Add throws on a duplicate key, which a fresh guid per call avoids. When
            // isDefaultScene is set, DefaultSceneChangedEvent fires before SceneCreatedEvent.
            string sceneID = Guid.NewGuid().ToString();

            Scene scene = new Scene(sceneID);
            scenes.Add(sceneID, scene);

            if (isDefaultScene)
            {
                DefaultScene = scene;
            }
            if (SceneCreatedEvent != null)
            {
                SceneCreatedEvent(sceneID);
            }
            return scene;
        }

        /// <summary>
        /// 下载场景资源，用于分包加载资源。
        /// </summary>
        /// <param name="resID">资源ID。</param>
        public void DownloadResourceOfScene(string resID)
        {
            // The scene goes into preloadScenes, not scenes, so GetScene and Scenes never return
            // it. It loads in Memory mode, stays referenced by preloadScenes meanwhile, and
            // OnPreloadSceneFinished disposes it once loading reports, whether it succeeded or
            // not.
            string sceneID = Guid.NewGuid().ToString();

            Scene scene = new Scene(sceneID);
            scene.LoadSceneFinishedEvent += OnPreloadSceneFinished;
            preloadScenes.Add(sceneID, scene);
            scene.Load(resID, LoadMode.Memory);
        }
        /// <summary>
        /// 获取场景。
        /// </summary>
        /// <param name="guid">场景ID。</param>
        /// <returns>场景实例。</returns>
        public Scene GetScene(string guid)
        {
            // guid must not be null: Dictionary.ContainsKey throws ArgumentNullException on a null
            // key, unlike IsContainScene, which checks first. The same holds for both DeleteScene
            // overloads and UnloadScene.
            if (scenes.ContainsKey(guid))
                return scenes[guid];
            else
                return null;
        }

        /// <summary>
        /// 删除场景。
        /// </summary>
        /// <param name="guid">场景ID。</param>
        public void DeleteScene(string guid)
        {
            if (scenes.ContainsKey(guid))
            {
                // The scene is disposed, the default is cleared (raising
                // DefaultSceneChangedEvent), its SceneInfo is removed and the entry is dropped,
                // and only then does SceneDeletedEvent fire. A subscriber therefore receives just
                // the guid, and GetScene returns null for it. An unknown guid does nothing and
                // raises nothing.
                scenes[guid].Dispose();
                if (defaultScene != null && guid == defaultScene.SceneID)
                {
                    DefaultScene = null;
                }
                DeleteSceneInfo(guid);
                scenes.Remove(guid);
                SceneDeletedEvent?.Invoke(guid);


            }
        }

        /// <summary>
        /// 卸载场景。
        /// 与删除场景的唯一区别是不会删除SceneInfoList中的场景信息。
        /// </summary>
        /// <param name="guid">场景ID。</param>
        public void UnloadScene(string guid)
        {
            // Same steps as DeleteScene except DeleteSceneInfo, so the SceneInfo entry survives
            // while listeners still receive SceneDeletedEvent.
            if (scenes.ContainsKey(guid))
            {
                scenes[guid].Dispose();
                if (defaultScene != null && guid == defaultScene.SceneID)
                {
                    DefaultScene = null;
                }
                scenes.Remove(guid);
                SceneDeletedEvent?.Invoke(guid);
            }
        }

        public void DeleteSceneInfo(string guid)
        {
            // Removes only the first entry with a matching SceneID, then breaks, so the index
            // shift caused by RemoveAt never skips an item.
            for (int i = 0; i < SceneInfoList.Count; i++)
            {
                if (SceneInfoList[i].SceneID == guid)
                {
                    SceneInfoList.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// 删除场景。
        /// </summary>
        public void DeleteScene(Scene scene)
        {
            DeleteScene(scene.SceneID);
        }

        /// <summary>
        /// 下载Package。
        /// </summary>
        /// <param name="fileName">资源文件名。</param>
        /// <param name="loadFinished">下载完成后回调。</param>
        /// <param name="progressUpdated">下载进度变更回调。</param>
        public void LoadPackage(string fileName, LoadSavePackageEvent loadFinished, PackageProgressEvent progressUpdated)
        {
            if (isPackageDoing)
            {
                Logger.LogWarning("Last Package Operation hasn't finished, please wait!");
                return;
            }
            isPackageDoing = true;

            // The per-call callback and the package event both receive the same isSuccess. The
            // flag is cleared before either runs, so a finish callback may start the next package
            // operation.
            ScenesLoader loader = new ScenesLoader(fileName, this);
            loader.Load(
                (isSuccess) =>
                {
                    isPackageDoing = false;
                    if (loadFinished != null)
                    {
                        loadFinished(isSuccess);
                    }
                    if (PackageLoadedEvent != null)
                    {
                        PackageLoadedEvent(isSuccess);
                    }
                },
                (progress) =>
                {
                    if (progressUpdated != null)
                    {
                        progressUpdated(progress);
                    }
                    if (PackageProgressEvent != null)
                    {
                        PackageProgressEvent(progress);
                    }
                });
        }

        /// <summary>
        /// 保存场景包。
        /// </summary>
        /// <param name="fileName">包的资源文件名。</param>
        /// <param name="saveFinished">保存完成后回调。</param>
        /// <param name="progressUpdated">保存进度变更回调。</param>
        public void SavePackage(string fileName, LoadSavePackageEvent saveFinished, PackageProgressEvent progressUpdated)
        {
            if (isPackageDoing)
            {
                Logger.LogWarning("Last Package Operation hasn't finished, please wait!");
                return;
            }
            isPackageDoing = true;

            // Same guard, flag reset and callback order as LoadPackage, with ScenesPacker doing
            // the work.
            ScenesPacker packer = new ScenesPacker(fileName, this);
            packer.Pack((isSuccess) =>
            {
                isPackageDoing = false;
                if (saveFinished != null)
                {
                    saveFinished(isSuccess);
                }
                if (PackageSavedEvent != null)
                {
                    PackageSavedEvent(isSuccess);
                }
            },
            (progress) =>
            {
                if (progressUpdated != null)
                {
                    progressUpdated(progress);
                }
                if (PackageProgressEvent != null)
                {
                    PackageProgressEvent(progress);
                }
            });
        }

        /// <summary>
        /// 通过Unity层的对象寻找GUIScene层对应的SceneNode。
        /// </summary>
        /// <returns>The scene node.</returns>
        public SceneNodeDescriptor FindSceneNode(GameObject obj)
        {
            return SceneUtil.SceneNode2Descriptor(SceneUtil.FindSceneNode(obj));
        }

        /// <summary>
        /// 查询指定场景是否被包含。
        /// </summary>
        /// <returns>场景ID。</returns>
        public bool IsContainScene(string sceneID)
        {
            // The null check is needed because Dictionary.ContainsKey throws on a null key.
            if (sceneID == null) return false;
            return scenes.ContainsKey(sceneID);
        }

        /// <summary>
        /// 是否是场景节点。
        /// </summary>
        /// <returns>The scene node.</returns>
        /// <param name="obj">Object.</param>
        public bool IsSceneNode(GameObject obj)
        {
            // Checks for SceneNodeTagComponent only on obj itself, not on its parents or children.
            return obj.GetComponent<SceneNodeTagComponent>() != null;
        }

        /// <summary>
        /// 场景及打包列表释放。一般情况下，切换场景资源时需要调此方法。 
        /// </summary>
        public void Clear()
        {
            ClearAllScenes();
            SceneInfoList.Clear();
        }

        /// <summary>
        /// 释放所有场景。
        /// </summary>
        public void ClearAllScenes()
        {
            // Disposes each scene without raising SceneDeletedEvent and without touching
            // SceneInfoList, then destroys Root. Unity applies Object.Destroy at the end of the
            // frame, and Root still refers to that object afterwards.
            IDictionaryEnumerator sceneEnum = scenes.GetEnumerator();
            while (sceneEnum.MoveNext())
            {
                (sceneEnum.Value as Scene).Dispose();
            }
            DefaultScene = null;
            scenes.Clear();
            UnityEngine.Object.Destroy(Root);
        }

        /// <summary>
        /// 仅清除数据而不释放对象。
        /// </summary>
        public void ClearAndNotDispose()
        {
            // Drops the references without calling Dispose, so the scenes keep their root nodes
            // and subscribers, and Root is left as it is. Only the DefaultScene assignment can
            // raise an event here.
            DefaultScene = null;
            scenes.Clear();
            SceneInfoList.Clear();
        }

        /// <summary>
        /// 打包的资源文件名。
        /// </summary>
        public string Directory { get; set; }

        internal void AddScene(string guid,Scene scene)
        {
            // Like Dictionary.Add, throws ArgumentException if guid is already present.
            scenes.Add(guid, scene);
        }

        private void OnPreloadSceneFinished(Scene scene, bool isSuccess)
        {
            // Dispose does not clear SceneID, so the removal after it still finds the key. This
            // handler runs inside the scene's own load-finished notification, and Dispose clears
            // that scene's handlers at that point.
            scene.Dispose();
            preloadScenes.Remove(scene.SceneID);
        }
    }
}
