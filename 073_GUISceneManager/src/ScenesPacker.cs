/*
 * Saves a ScenePackage to a zip. Each loaded scene is written to save/<SceneID>.ui and stored in
 * the resource cache, whose returned key becomes the scene's ResourceID; when every cache callback
 * has counted the shared counter down to zero, index.ui is written to temp with scene entries and
 * parent links, the listed resources are exported from the cache into temp, and temp is compressed
 * to the target file. The final result arrives through the ZipController's compress event.
 */
using GarreLor;

using UnityEngine;

using System.IO;

using System.Collections.Generic;

namespace GUISceneManager
{
    internal class ScenesPacker
    {
        private string TEMP_DIR; //完成打包的路径
        private string SAVE_DIR; //保存ui文件的路径，这样方便知道要保存哪些UI

        private string fileName; //压缩包名
        private ScenePackage packageInst; //Scenepackage的实例

        private string INDEX_3DP = "index.ui";

        public ScenesPacker(string fileName, ScenePackage packageInstance)
        {
            this.fileName = fileName;
            this.packageInst = packageInstance;

            this.SAVE_DIR = Path.Combine(packageInst.Directory, "save");
            // SAVE_DIR holds the per-scene .ui files; TEMP_DIR holds what goes into the zip.
            this.TEMP_DIR = Path.Combine(packageInst.Directory, "temp");
        }
        

        /// <summary>
        /// 整体的打包Package的步骤（1/2）
        /// </summary>
        public void Pack(LoadSavePackageEvent packFinished, PackageProgressEvent loadProgress)
        {
            // Both folders are recreated empty so leftovers from an earlier save are not packed.
            CreateFolder();
            // This in-memory index node collects parent links while scenes are saved and scene
            // entries in SaveIndexFile.
            RootNode sceneNode = SceneNodeFactory.CreateSceneNode(SceneNodeType.Link3DP) as RootNode;
            string indexFilePath = Path.Combine(TEMP_DIR, INDEX_3DP);


            // count starts at the number of loaded scenes, and each cache callback decrements it.
            int count = packageInst.Scenes.Count;
            if (count == 0)
            {
                SaveIndexFile(indexFilePath, sceneNode, packFinished, loadProgress);
            }
            else
            {
                List<SceneInfo> _SceneInfoList = packageInst.SceneInfoList;
                for (int i = 0; i < _SceneInfoList.Count; i++)
                {
                    SceneInfo sceneInfo = _SceneInfoList[i];
                    Scene sceneInst = packageInst.GetScene(sceneInfo.SceneID);
                    if (sceneInst == null)
                        continue;
                    // A loaded scene with no nodes throws here instead of being saved empty.
                    if (sceneInst.RootSceneNode.SceneNodes.Count <= 0)
                        throw new System.Exception($"scene 下面没有任何节点， 是否是这个scene没被加载， name:{sceneInst.Name}");

                    // A scene with ID "abc" is saved to save/abc.ui.
                    string sceneSaveFilePath = Path.Combine(SAVE_DIR, sceneInst.SceneID + ".ui");

                    // The parent link is recorded before the scene file is written.
                    SaveSceneRootParent(sceneInst, sceneNode);
                    sceneInst.SaveToLocalFile(sceneSaveFilePath);

                    // The cache key returned for the saved file becomes the scene's ResourceID and
                    // BuildParam, so index.ui points at the cached copy.
                    ResFactory.Instance.SaveLocalResourceToCacheByModel(new BasicModel(
                        sceneSaveFilePath
                        , LODValue.Origin
                        , ResStyle.ByBytesType
                        , "CONFIG_FILE")
                        , delegate (Dictionary<string, BasicModel> sources, string errMsg)
                        {
                            if (string.IsNullOrEmpty(errMsg))
                            {
                                foreach (var source in sources)
                                {
                                    if (string.IsNullOrEmpty(source.Key))
                                        throw new System.NullReferenceException("SaveLocalResourceToCacheByModel item.key is null");


                                    sceneInst.RootSceneNode.BuildParam = source.Key;
                                    sceneInfo.ResourceID = source.Key;
                                }
                            }
                            else
                            {
                                // On the first error count becomes -1, so later callbacks never
                                // reach zero and packFinished(false) fires only once.
                                if (count > 0)
                                    packFinished?.Invoke(false);
                                count = -1;
                                return;
                            }


                            count--;

                            // Only the callback that brings count to zero writes the index.
                            if (count == 0)
                            {
                                SaveIndexFile(indexFilePath, sceneNode, packFinished, loadProgress);
                            }
                        }

                        , null);
                }
            }


        }

        /// <summary>
        /// Writes one entry per SceneInfo, NotLoad entries included, then starts the export and
        /// zip.
        /// </summary>
        private void SaveIndexFile(string indexFilePath, RootNode sceneNode, LoadSavePackageEvent packFinished, PackageProgressEvent loadProgress)
        {
            foreach (var item in packageInst.SceneInfoList)
            {
                if (string.IsNullOrEmpty(item.ResourceID))
                    throw new System.NullReferenceException($"sceneInfo.ResourceID is null, SceneName:{item.SceneName}");
                
                // Entry value example: "res1,Default,Main" under key SceneID, the format
                // ScenesInfoParser splits with a limit of 3.
                sceneNode.SetInfo(item.SceneID, $"{item.ResourceID},{item.Mode},{item.SceneName}");
            }

            sceneNode.SaveToLocalFile(indexFilePath);

            ExportResToCache(packFinished, loadProgress);

            // The index node can be destroyed here because index.ui has already been written to
            // disk.
            sceneNode.Destroy();
        }

        /// <summary>
        /// A link is recorded only when the scene root's parent is a tagged scene node that the
        /// package resolves to a scene; the loader reads equal value halves as that scene's root.
        /// </summary>
        private void SaveSceneRootParent(Scene scene, RootNode root)
        {
            if (scene.RootSceneNode.RealObject.transform.parent != null)
            {
                var go = scene.RootSceneNode.RealObject.transform.parent.gameObject;
                if(go != null && go.GetComponent<SceneNodeTagComponent>() != null )
                {
                    var descriptor = packageInst.FindSceneNode(go);
                    if(descriptor.Scene != null)
                    {
                        root.SetInfo("parent/" + scene.RootSceneNode.Guid,
                                     descriptor.SceneRoot.Guid + "/" + descriptor.Guid);
                    }
                }
            }
        }

        /// <summary>
        /// Exports every ResourceID into temp, then compresses temp; export progress goes straight
        /// to loadProgress.
        /// </summary>
        private void ExportResToCache(LoadSavePackageEvent packFinished, PackageProgressEvent loadProgress)
        {
            List<string> listGuid = GetAllListResIDS();
            ExportResFromCache(listGuid, TEMP_DIR, (List<string> listGuids, string errMsg) =>
            {
                if (!string.IsNullOrEmpty(errMsg))
                {
                    packFinished?.Invoke(false);
                    return;
                }
                GameObject go = new GameObject("ZipController");
                ZipController zipUtil = go.AddComponent<ZipController>();

                //异步打包压缩
                zipUtil.CompressPackageEvent += delegate (bool success)
                {
                    // Progress, the result and cleanup all run only when packFinished is non-null.
                    if (packFinished != null)
                    {
                        loadProgress?.Invoke(1);
                        packFinished(success);

                        // The package directory, with temp and save, is deleted only after a
                        // successful compress.
                        if (success)
                            Directory.Delete(packageInst.Directory, recursive: true);

                        MonoBehaviour.Destroy(go);
                    }


                };
                zipUtil.StartCompress(TEMP_DIR, fileName);
            }
            , delegate (float progress)
            {
                loadProgress?.Invoke(progress);
            }
            );


        }

        private void ExportResFromCache(List<string> listResID, string destPath, ExportCacheFinish finish = null, System.Action<float> progressAction = null)
        {
            ResFactory.Instance.ExportResFromCache(listResID, destPath, finish, progressAction);
        }

        /// <summary>
        /// Both TEMP_DIR and SAVE_DIR end up existing and empty.
        /// </summary>
        private void CreateFolder()
        {
            if (!Directory.Exists(TEMP_DIR))
            {
                Directory.CreateDirectory(TEMP_DIR);
            }
            else
            {
                Directory.Delete(TEMP_DIR, true);
                Directory.CreateDirectory(TEMP_DIR);
            }

            if (!Directory.Exists(SAVE_DIR))
            {
                Directory.CreateDirectory(SAVE_DIR);
            }
            else
            {
                Directory.Delete(SAVE_DIR, true);
                Directory.CreateDirectory(SAVE_DIR);
            }
        }

        /// <summary>
        /// 统计所有资源的Reouces ID
        /// </summary>
        /// <returns></returns>
        private List<string> GetAllListResIDS()
        {
            // One ID per SceneInfo in list order, duplicates kept.
            List<string> listResIDS = new List<string>();
            foreach (var item in packageInst.SceneInfoList)
            {
                listResIDS.Add(item.ResourceID);
            }
            return listResIDS;
        }
    }
}
