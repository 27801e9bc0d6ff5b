/*
 * Collects the identifiers of objects on a GUI page and maps an identifier back to its object, all
 * through the scene manager singleton. A page's root must be registered with AddPageRoot before
 * GetElementByPage can return anything for it. Each lookup tries the GUI module first and falls
 * back to the second path: object-to-identifier repeats a FindSceneNode search, and
 * identifier-to-object walks the default scene's node tree.
 */
using System.Collections.Generic;
using UnityEngine;
using EBookConvertPlugin.Scripts.ChapterElement;

namespace EBookConvertPlugin.Scripts.BookChapter
{
    public class Chapter_GUI : Chapter_Base
    {
        /// <summary>
        /// Filled only by AddPageRoot; a page that was never registered stays absent, and
        /// GetElementByPage returns null for it.
        /// </summary>
        Dictionary<int, GameObject> pageRootDict = new Dictionary<int, GameObject>();

        public Chapter_GUI(string mRef)
            : base(mRef)
        {

        }

        public override List<string> GetElementByPage(int page)
        {
            var allGuidList = new List<string>();
            List<GUISceneManager.SceneInfo> sceneInfoList = GUISceneManager.SceneManager.Instance.SceneInfoList;
            // Returns null when the page is outside the scene manager's SceneInfoList, has no
            // registered root, or has no Sketchpad below its root. Otherwise it returns a list,
            // possibly empty, of distinct identifiers in the order the transforms are walked.
            if (page >= 0 && page < sceneInfoList.Count && pageRootDict.ContainsKey(page))
            {
                var sketchpad = pageRootDict[page].GetComponentInChildren<UIEditor.Sketchapd.Sketchpad>();
                if (sketchpad == null || sketchpad.gameObject == null)
                    return null;

                // GetComponentsInChildren includes the Sketchpad's own transform and skips
                // inactive children, so the pad's own identifier is collected as well.
                Transform[] transformList = sketchpad.gameObject.GetComponentsInChildren<Transform>();
                foreach (var item in transformList)
                {
                    var guid = GetGuidByGo(item.gameObject);
                    // Objects with no identifier are dropped, and Contains keeps only the first
                    // occurrence, so two children that resolve to the same node add one entry.
                    if(!string.IsNullOrEmpty(guid) && !allGuidList.Contains(guid))
                        allGuidList.Add(guid);
                }
                return allGuidList;
            }
            return null;
        }

        public override IElement GetElementByAnchor(string strAnchor)
        {
            if (string.IsNullOrEmpty(strAnchor))
                return null;

            // Once the anchor is non-empty, an element is always returned; if no object matches,
            // it holds an empty list rather than being null.
            var go = GetGoByGuid(strAnchor);
            var gameObjectList = new List<GameObject>();
            if (go != null)
                gameObjectList.Add(go);

            return new Element_GUI(gameObjectList, strAnchor);
        }

        /// <summary>
        /// Overwrites any existing entry, so the last root registered for a page wins.
        /// </summary>
        public void AddPageRoot(int pageIndex, GameObject guiPageData)
        {
            if (!pageRootDict.ContainsKey(pageIndex))
                pageRootDict.Add(pageIndex, guiPageData);
            else
                pageRootDict[pageIndex] = guiPageData;
        }

        private string GetGuidByGo(GameObject go) 
        {
            var guid = this.GetGuidByGuiModule(go);
            if (string.IsNullOrEmpty(guid))
                guid = this.GetGuidBy3dpModule(go);

            return guid;
        }

        private GameObject GetGoByGuid(string guid)
        {
            var gameObject = this.GetGameObjectByGuiModule(guid);
            if (gameObject == null)
                gameObject = this.GetGameObjectBy3dpModule(guid);

            return gameObject;
        }

        private string GetGuidBy3dpModule(GameObject go)
        {
            if (go == null)
                return null;

            var sceneNode = GUISceneManager.SceneManager.Instance.FindSceneNode(go);
            if (sceneNode == null)
                return null;

            return sceneNode.Guid;
        }

        private string GetGuidByGuiModule(GameObject go)
        {
            if (go == null)
                return null;

            // An exception from FindSceneNode is swallowed and reported as no identifier, which
            // sends the object on to the fallback lookup.
            try
            {
                var sceneNode = GUISceneManager.SceneManager.Instance.FindSceneNode(go);
                if (sceneNode == null)
                    return null;

                return sceneNode.Guid;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private GameObject GetGameObjectBy3dpModule(string guid)
        {
            var scene = GUISceneManager.SceneManager.Instance.DefaultScene;
            if (scene == null)
                return null;

            // Searches by identifier under the default scene's root and returns the node's
            // RealObject. The result is null when there is no default scene or no matching node.
            var sceneNode = scene.Root.GetSceneNode(guid);
            if (sceneNode == null)
                return null;

            return sceneNode.RealObject;
        }

        private GameObject GetGameObjectByGuiModule(string guid)
        {
            if (string.IsNullOrEmpty(guid))
                return null;

            return GUISceneManager.SceneManager.Instance.FindGameObject(guid);
        }
    }
}
