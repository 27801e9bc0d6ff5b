/*
 * Exposes the scenes known to a global SceneManager as the pages of one book. Page N is entry N of
 * SceneInfoList, and there is a single chapter built from the default scene. Requesting a page
 * creates a scaled UI root, attaches the scene's Sketchpad under it (loading the scene if needed)
 * and caches the root in pageDataDict. DestroyPage and DestroyAll unload scenes and destroy those
 * cached roots. Construction hides the UI stage camera and creates the GUIGCPool object that roots
 * are moved under before they are destroyed. Anchors are scene-node GUIDs looked up through the
 * SceneManager.
 */
using System.Collections.Generic;
using Autofac;
using EBookConvertPlugin.Scripts.BookChapter;
using GUISceneManager;
using NAssetsDatabase;
using UICommon.Camera;
using UIEditor.Sketchapd;
using UnityEngine;

namespace EBookConvertPlugin.Scripts.BookFormat
{
    public class GUIFormat : IBookFormat
    {
        /// <summary>
        /// Created in the constructor and destroyed in DestroyAll; page roots are reparented here
        /// just before Destroy.
        /// </summary>
        private GameObject GUIGCPool;
        public bool DestroyAll()
        {
            // Every scene in the list is unloaded, not only the pages that were requested, before
            // unused assets are released.
            foreach (SceneInfo sceneInfo in SceneManager.Instance.SceneInfoList)
            {
                SceneManager.Instance.UnloadScene(sceneInfo.SceneID);
            }
          
            NAssetResources.UnloadUnusedAssets();

            // Roots are destroyed while iterating and the dictionary is cleared only afterwards,
            // because removing entries inside the foreach would break the enumeration.
            foreach (var pageData in pageDataDict)
            {
                GameObject.Destroy(pageDataDict[pageData.Key]);
            }

            GameObject.Destroy(GUIGCPool);
            pageDataDict.Clear();
            chapterList.Clear();
            return true;
        }

        public void ChangeFontSize(int dValue)
        {
        }
        List<IChapter> chapterList = new List<IChapter>();
        /// <summary>
        /// Maps a page index to the root GameObject that GetPageData built. GetPageData treats an
        /// entry whose object has been destroyed as missing and builds a new root.
        /// </summary>
        Dictionary<int, GameObject> pageDataDict = new Dictionary<int, GameObject>();
        public GUIFormat()
        {
            HideUIStageCamera();
            // The single chapter is keyed by the default scene's ResID, so DefaultScene must exist
            // before construction.
            IChapter chapter = new Chapter_GUI(GUISceneManager.SceneManager.Instance.DefaultScene.ResID);
            chapterList.Add(chapter);
            GUIGCPool = new GameObject("GUIGCPool");
        }
        /// <summary>
        /// 销毁章节
        /// </summary>
        public bool DestroyChapter(int chapterIndex = 0)
        {
            // Chapters cannot be destroyed one by one in this format; the call always reports
            // false.
            return false;
        }

        /// <summary>
        /// 通过页 id 销毁数据
        /// </summary>
        public bool DestroyPage(int pageIndex, int chapterIndex = 0)
        {
            List<SceneInfo> sceneList = SceneManager.Instance.SceneInfoList;
            // pageIndex is an index into the current scene list, the same list GetPageData uses.
            if (pageIndex < 0 || pageIndex >= sceneList.Count)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(sceneList[pageIndex].SceneID))
            {
                SceneManager.Instance.UnloadScene(sceneList[pageIndex].SceneID);
                if (pageDataDict.ContainsKey(pageIndex))
                {
                    // Object.Destroy only takes effect later in the frame, so the root is first
                    // moved under GUIGCPool to leave its current parent at once.
                    pageDataDict[pageIndex].transform.SetParent(GUIGCPool.transform);
                    GameObject.Destroy(pageDataDict[pageIndex]);
                    pageDataDict.Remove(pageIndex);
                }
                return true;
            }
            // True is returned whether or not a scene ID was set; a page with an empty ID is left
            // untouched.
            return true;
        }

        /// <summary>
        /// 获取页数
        /// </summary>
        public int GetPageAmount(int chapterIndex = 0)
        {
            // The count is 0 until at least one scene package exists. After that it equals the
            // number of scene entries, whatever chapterIndex is passed.
            List<ScenePackage> packages = SceneManager.Instance.PackageInsts;
            if (packages == null || packages.Count == 0)
                return 0;

            List<SceneInfo> sceneList = SceneManager.Instance.SceneInfoList;
            if (sceneList == null)
                return 0;

            return sceneList.Count;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public T GetPageData<T>(string anchor, int chapterIndex = 0) where T : class
        {
            return null;
        }

        public T GetPageData<T>(int pageNum, int chapterIndex = 0) where T : class
        {
            List<SceneInfo> sceneList = SceneManager.Instance.SceneInfoList;
            if (pageNum < 0 || pageNum >= sceneList.Count)
            {
                return null;
            }

            GameObject existingRoot;
            // A cached live root is returned without touching the scene again, so repeated
            // requests for one page share one object.
            if (pageDataDict.TryGetValue(pageNum, out existingRoot) && existingRoot != null)
            {
                return existingRoot as T;
            }

            // A new root is made only when the page has no live root yet.
            GameObject pageData = new GameObject("GUIPageData", typeof(RectTransform));
            // GuiScaleAdapter rescales this root to its own rect size whenever that size changes.
            pageData.AddComponent<GuiScaleAdapter>();

            (GetChapterByIndex(chapterIndex) as Chapter_GUI).AddPageRoot(pageNum, pageData);

            Scene existScene = SceneManager.Instance.FindScene(sceneList[pageNum].SceneID);
            if (existScene == null)
            {
                // Load reports back through the callback, and the root below is cached and
                // returned without waiting for it. The root may therefore still be empty when
                // returned, and it stays empty if the load fails.
                SceneManager.Instance.Load(sceneList[pageNum].SceneID, delegate (Scene scene, bool success)
                {
                    if (success)
                    {
                        // The search includes inactive children, which is why the Sketchpad is
                        // activated when it is moved. Passing false to SetParent keeps its local
                        // position, rotation and scale under the new root.
                        Sketchpad sketchpad = scene.Root.RealObject.GetComponentInChildren<Sketchpad>(true);
                        if (sketchpad)
                        {
                            sketchpad.gameObject.SetActive(true);
                            sketchpad.transform.SetParent(pageData.transform, false);
                        }
                    }
                }, null);
            }
            else
            {
                Sketchpad sketchpad = existScene.Root.RealObject.GetComponentInChildren<Sketchpad>(true);
                if (sketchpad)
                {
                    sketchpad.gameObject.SetActive(true);
                    sketchpad.transform.SetParent(pageData.transform, false);
                }
            }

            // The root is recorded so DestroyPage and DestroyAll clean it up.
            pageDataDict[pageNum] = pageData;
           
            return pageData as T;
        }

        private void HideUIStageCamera()
        {
            // The camera comes from the dependency container's IStageCamera. Only its GameObject
            // is deactivated, and this class never turns it back on.
            Camera stageCamera = Autofac.DependencyInjection.Container.Resolve<IStageCamera>().Cameara;
            if (stageCamera)
            {
                stageCamera.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 获取 go 的锚点
        /// </summary>
        public string GetAnchorByGameObject(GameObject go)
        {
            // The GUI lookup, which swallows exceptions, is tried first. An empty result falls
            // back to the second lookup, which can also return null.
            string guid = GetGuidByGuiModule(go);
            if (string.IsNullOrEmpty(guid))
            {
                return GetGuidBy3dpModule(go);
            }
            return guid;
        }

        /// <summary>
        /// 获取章节数
        /// </summary>
        public int GetChapterCount()
        {
            // Fixed at 1, even after DestroyAll empties chapterList.
            return 1;
        }
        /// <summary>
        /// 根据索引获取章节
        /// </summary>
        public IChapter GetChapterByIndex(int chapterIndex = 0)
        {
            if (chapterList != null && chapterIndex >= 0 && chapterIndex < chapterList.Count)
            {
                return chapterList[chapterIndex];
            }
            return null;
        }
        /// <summary>
        /// 根据章节名获取章节
        /// </summary>
        public IChapter GetChapterByName(string chapterName)
        {
            return null;
        }
        private string GetGuidBy3dpModule(GameObject go)
        {
            if (go == null)
            {
                return null;
            }

            var node = GUISceneManager.SceneManager.Instance.FindSceneNode(go);
            if (node == null)
            {
                return null;
            }

            return node.Guid;
        }

        private string GetGuidByGuiModule(GameObject go)
        {
            if (go == null)
            {
                return null;
            }

            try
            {
                var node = SceneManager.Instance.FindSceneNode(go);
                if (node == null)
                {
                    return null;
                }

                return node.Guid;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private GameObject GetGoByGuid(string guid)
        {
            // Tries the SceneManager-wide lookup first, then searches only the default scene's
            // root for the GUID.
            GameObject go = GetGameObjectByGuiModule(guid);

            if (go == null)
            {
                go = GetGameObjectBy3dpModule(guid);
            }

            return go;
        }

        private GameObject GetGameObjectBy3dpModule(string guid)
        {
            var scene = GUISceneManager.SceneManager.Instance.DefaultScene;
            if (scene == null)
            {
                return null;
            }

            var node = scene.Root.GetSceneNode(guid);
            if (node == null)
            {
                return null;
            }

            return node.RealObject;
        }

        private GameObject GetGameObjectByGuiModule(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return null;
            }

            return GUISceneManager.SceneManager.Instance.FindGameObject(guid);
        }
    }
}
