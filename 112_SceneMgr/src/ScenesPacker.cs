/*
 * Writes scenes into one package file. Pack saves each scene, either the given list or every scene
 * in SceneManager, to a .3dp file in a timestamped save folder. It stores each file in the
 * resource cache and records the resulting cache key in a Link3DP index root under the scene's
 * SceneID. When the last cache callback arrives, ExportResToCache adds the dependency list and
 * writes index.3dp to the temp folder. It then exports the needed resources from the cache into
 * that same folder and zips the folder to fileName, deleting both working folders on success.
 */
using System.IO;
using UnityEngine;
using GarreLor;
using System.Collections.Generic;
using Newtonsoft.Json;
using ResTransfer;
using System;

/// <summary>
/// Result callback of a pack run.
/// </summary>
public delegate void LoadSavePackageEvent(bool isSuccess);

namespace SceneMgr {
    class ScenesPacker {
        /// <summary>
        /// Temp holds the index and the exported resources that get zipped. Save holds the
        /// intermediate per-scene .3dp files.
        /// </summary>
        private string TEMP_DIR = Application.persistentDataPath + "/temp/";     //压缩解压临时文件夹
        private string SAVE_DIR = Application.persistentDataPath + "/save/";

        private string fileName;

        private string saveFolder = "";
        private string tempFolder = "";

        string INDEX_3DP = "index.3dp";

        public ScenesPacker(string fileName) {
            this.fileName = fileName;
        } 

        /// <summary>
        /// scenecount tracks the outstanding cache callbacks. Each callback decrements it whether
        /// or not caching failed, and only the last one starts the export, so a scene that failed
        /// to cache simply has no index entry.
        /// </summary>
        public void Pack(LoadSavePackageEvent packFinished, PackageProgressEvent loadProgress, bool IsPackRes = true,List<Scene> listScenes = null) {
            try
            {
                CreateFolder(); 
                SceneMgr.RootNode rootNode = SceneMgr.SceneNodeFactory.CreateSceneNode(SceneNodeType.Link3DP) as SceneMgr.RootNode;
                List<Scene> scenes = new List<Scene>();
                int scenecount;
                if (listScenes != null)
                {
                    scenecount = listScenes.Count;
                    scenes = listScenes;
                }
                else
                {
                    scenecount = SceneManager.Instance.Scenes.Count;
                    scenes = SceneManager.Instance.Scenes;
                }
                for (int i = 0; i < scenes.Count; i++)
                {
                    Scene scene = scenes[i];
                    string localFile = saveFolder + scene.SceneID + ".3dp";
                    scene.SaveToLocalFile(localFile);
                    // scene is declared inside the loop, so each callback captures and updates its
                    // own scene even if it runs after the loop has moved on.
                    ResFactory.Instance.SaveLocalResourceToCacheByModel(new BasicModel(localFile, LODValue.e_high, ResStyle.None, FileCategory.e_SceneNode_3DP, false), delegate (Dictionary<string, BasicModel> dicFiles, string errMsg) {
                        if (string.IsNullOrEmpty(errMsg))
                        {
                            foreach (KeyValuePair<string,BasicModel> pair in dicFiles)
                            {
                                // The cache key becomes the scene root's BuildParam, and that key
                                // is what the index stores for the SceneID. If dicFiles holds
                                // several entries, the last one wins.
                                scene.RootSceneNode.BuildParam = pair.Key;
                                rootNode.SetInfo(scene.SceneID, scene.RootSceneNode.BuildParam);
                            }
                        }
                        --scenecount;
                        if (scenecount == 0)
                        {
                            ExportResToCache(packFinished, loadProgress, rootNode, IsPackRes, scenes);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                // Any exception thrown inside this try block is logged and reported as
                // packFinished(false), so packFinished must not be null on this path.
                Debug.Log(e);
                packFinished(false);
            }
        }

        /// <summary>
        /// Records a scene nested under another scene's node as "parent/&lt;rootGuid&gt;" mapped to
        /// "&lt;parentSceneRootGuid&gt;/&lt;nodeGuid&gt;", the format SetSceneRootParent in
        /// ScenesLoader reads. Only parent objects carrying SceneNodeTagComponent count.
        /// </summary>
        void SaveSceneRootParent(Scene scene,RootNode root)
        {
            if (scene.RootSceneNode.RealObject.transform.parent != null)
            {
                GameObject temGameobj = scene.RootSceneNode.RealObject.transform.parent.gameObject;
                if (temGameobj != null && temGameobj.GetComponent<SceneNodeTagComponent>() != null)
                {
                    SceneNodeDescriptor sceneNode = SceneManager.Instance.FindSceneNode(temGameobj);
                    if (sceneNode.Scene != null)
                    {
                        root.SetInfo("parent/" + scene.RootSceneNode.Guid, sceneNode.SceneRoot.Guid + "/" + sceneNode.Guid);
                    }

                }
            }
        }

        /// <summary>
        /// 从cache导出资源，并保存索引文件(index.3dp包含了各场景文件的寻址信息及依赖资源)
        /// </summary>
        void ExportResToCache(LoadSavePackageEvent packFinished, PackageProgressEvent loadProgress,RootNode rootNode,bool IsPackRes = true,List<Scene> saveScenes = null)
        {
            List<string> resIDs = new List<string>();
            // Without resource packing, the list holds each scene's BuildParam taken from every
            // SceneManager scene, not just saveScenes. With packing, it holds the deduplicated
            // dependency ids of saveScenes.
            if(IsPackRes == false)
            {
                List<Scene> tempscenes = SceneManager.Instance.Scenes;
                for (int i = 0; i < tempscenes.Count; i++)
                {
                    resIDs.Add(tempscenes[i].RootSceneNode.BuildParam);
                }
            }
            else
            {
                resIDs = GetAllListResIDS(saveScenes);
            }
            List<DependResource> dependResources = new List<DependResource>();
            // saveScenes is used here without a null check, and Pack always passes its list.
            for (int dr = 0; dr < saveScenes.Count; dr++)
            {
                DependResource dependResource = new DependResource();
                dependResource.guid = saveScenes[dr].SceneID;
                dependResource.dependResource = saveScenes[dr].RootSceneNode.DependResourceIDs;
                dependResources.Add(dependResource);
            }
            // Newtonsoft serializes the public fields, giving a JSON array of {guid,
            // dependResource} objects, one per saved scene. ScenesLoader matches these back by
            // guid.
            string jsonStr = JsonConvert.SerializeObject(dependResources);
            string localFile = tempFolder + INDEX_3DP;
            rootNode.SetInfo("DependResources", jsonStr);
            rootNode.SaveToLocalFile(localFile, null, false);
            rootNode.Destroy();
            // Exported resources go into tempFolder next to index.3dp, so the zip holds the index
            // together with every exported resource.
            ExportResFromCache(resIDs, tempFolder, (List<string> listGuids, string errMsg) => {
                if (!string.IsNullOrEmpty(errMsg))
                {
                    Debug.Log(errMsg);
                    if (packFinished != null)
                        packFinished(false);
                    return;
                }
                GameObject zipController = new GameObject("ZipController");
                ZipController controller = zipController.AddComponent<ZipController>();
                // On compression failure both working folders are kept. Progress 1 is reported
                // after packFinished, not before it.
                controller.CompressPackageEvent += (bool success) =>
                {
                    if (packFinished != null)
                        packFinished(success);
                    if (loadProgress != null)
                        loadProgress(1);
                    if (success)
                    {
                        Directory.Delete(saveFolder, true);
                        Directory.Delete(tempFolder, true);
                    }
                    UnityEngine.Object.Destroy(zipController);
                };
                controller.StartCompress(tempFolder, fileName);
            }, (float progress) =>
            {
                // Export progress is passed on unscaled, unlike the halved import progress in
                // ScenesLoader.
                if (loadProgress != null)
                    loadProgress(progress);
            });
        }

        void ExportResFromCache(List<string> listResID, string destPath, ExportCacheFinish finish, System.Action<float> progressAction)
        {
            ResFactory.Instance.ExportResFromCache(listResID, destPath, finish, progressAction);
        }

        void CreateFolder()
        {
            if (!Directory.Exists(TEMP_DIR))
            {
                Directory.CreateDirectory(TEMP_DIR);
            }
            if (!Directory.Exists(SAVE_DIR))
            {
                Directory.CreateDirectory(SAVE_DIR);
            }
            // saveFolder and tempFolder share the same timestamp name.
            System.DateTime currentTime = System.DateTime.Now;
            string str = currentTime.ToString("yyyyMMddhhmmssfff");
            saveFolder = SAVE_DIR + str + "/";
            tempFolder = TEMP_DIR + str + "/";
            Directory.CreateDirectory(saveFolder);
            Directory.CreateDirectory(tempFolder);
        }

        /// <summary>
        /// Gathers each scene root's GetDependIDs, skipping duplicates and ids that
        /// SceneUtil.IsValidGuid rejects. The order is that of first occurrence.
        /// </summary>
        List<string> GetAllListResIDS(List<Scene> saveScenes = null)
        {
            List<Scene> tempscenes = new List<Scene>();
            List<string> resIDArray = new List<string>();
            if (saveScenes != null)
            {
                tempscenes = saveScenes;
            }
            else
            {
                tempscenes = SceneManager.Instance.Scenes;
            }
            for (int i = 0; i < tempscenes.Count; i++)
            {
                List<string> resids =  tempscenes[i].RootSceneNode.GetDependIDs();
                for (int j = 0; j < resids.Count; j++)
                {
                    if (!resIDArray.Contains(resids[j]) && SceneUtil.IsValidGuid(resids[j]))
                    {
                        resIDArray.Add(resids[j]);
                    }
                }
            }
            return resIDArray;
        }

        /// <summary>
        /// Recursive. For Link3DP and Copy3DP nodes it descends into the RootNode's SceneNodes, and
        /// otherwise it takes the node's own dependency ids. A node's non-empty BuildParam is added
        /// without a duplicate check, while the collected ids are deduplicated.
        /// </summary>
        List<string> GetSceneNodeData(List<SceneNode> sceneNodes)
        {
            List<string> resIDS = new List<string>();
            foreach (SceneNode sceneNode in sceneNodes)
            {
                if (!string.IsNullOrEmpty(sceneNode.BuildParam))
                {
                    resIDS.Add(sceneNode.BuildParam);
                }
                List<string> ids;
                if (sceneNode.Type == SceneMgr.SceneNodeType.Link3DP || sceneNode.Type == SceneMgr.SceneNodeType.Copy3DP)
                {
                    RootNode root = sceneNode as RootNode;
                    ids = GetSceneNodeData(root.SceneNodes);
                }
                else
                {
                    ids = sceneNode.GetDependResourceIDs();
                }
                if (null != ids)
                {
                    for (int i = 0; i < ids.Count; i++)
                    {
                        if (!resIDS.Contains(ids[i]))
                            resIDS.Add(ids[i]);
                    }
                }
            }
            return resIDS;
        }
    }

    /// <summary>
    /// Entry of the DependResources JSON in index.3dp. guid is a scene's SceneID, and
    /// dependResource is its root's DependResourceIDs.
    /// </summary>
    public class DependResource
    {
        public string guid;
        public List<string> dependResource;
    }
}
