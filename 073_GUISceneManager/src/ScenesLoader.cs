/*
 * Loads a saved package into a ScenePackage: it clears the package, unzips the archive into a temp
 * folder, imports that folder into the resource cache, then reads index.ui to rebuild each scene
 * and restore parent links between scene roots. Each step is asynchronous: the ZipController's
 * unzip event starts the cache import, the import callback runs LoadAll3DP, and each scene's
 * LoadSceneFinishedEvent counts down a shared counter until the last one calls LoadScenesFinished.
 * Progress reports the import as the first half, then 1 at the end.
 */
using GarreLor;
using Welrazo.MessageHelper;

using UnityEngine;

using System.IO;

using System.Collections.Generic;


namespace GUISceneManager
{
    /// <summary>
    /// 加载整个Package
    /// </summary>
    class ScenesLoader
    {
        private string TEMP_DIR; //加载压缩包的中转（unity必须的加载路径）

        private string fileName; //压缩包完整路径名

        private ScenePackage packageInst; //管理整个Scenepackage的Object

        private string INDEX_3DP = "index.ui"; //存储着每个scene的信息在这上面

        public ScenesLoader(string fileName, ScenePackage packageInstance)
        {
            this.fileName = fileName;
            this.packageInst = packageInstance;
            // Temp lives under the package directory, so deleting that directory later also
            // removes the unzipped files.
            this.TEMP_DIR = Path.Combine(packageInst.Directory, "temp");
        }

        public void Load(LoadSavePackageEvent loadFinished, PackageProgressEvent loadProgress)
        {
            // Recreating temp empty keeps files from an earlier load out of the import.
            CreateFolder();

            packageInst.ClearAndNotDispose();

            //解压得到temp
            GameObject go = new GameObject("ZipController");
            ZipController zipUtil = go.AddComponent<ZipController>();
            // Runs when the ZipController reports that unzipping is done. A failed unzip ends the
            // load with a failure result.
            zipUtil.UnZipPackageEvent += delegate (bool success)
            {
                // The helper GameObject is destroyed whether the unzip succeeded or not.
                MonoBehaviour.Destroy(go);
                if (!success)
                {
                    loadFinished?.Invoke(false);
                    return;
                }
                // Scenes are loaded even when the import returns an error message; errMsg only
                // decides the final result once loading is done.
                ImportResToCache(TEMP_DIR, (List<string> sourceIDs, string errMsg) =>
                {
                    LoadAll3DP((bool isSuccess) =>
                    {
                        bool b;
                        // An import error still counts as success when the index listed no scenes;
                        // otherwise it is logged and the load reports failure.
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            if (packageInst.SceneInfoList.Count == 0)
                                b = true;
                            else
                            {
                                Debug.LogError(errMsg);
                                b = false;
                            }
                        }
                        else
                        {
                            b = true;
                        }
                        loadFinished?.Invoke(b);
                    }, loadProgress);

                    // This deletion runs as soon as LoadAll3DP returns, not when the
                    // scene-finished handlers fire.
                    Directory.Delete(packageInst.Directory, recursive: true);
                }, (float progress) =>
                {
                    // Import progress fills the first half of the bar: 0.6 from the cache is
                    // reported as 0.3.
                    loadProgress?.Invoke(progress / 2);
                });
            }; 

            // Everything above runs only after this unzip reports completion through
            // UnZipPackageEvent.
            zipUtil.StartUnZip(fileName, TEMP_DIR);
        }
        /// <summary>
        /// 加载整个Package(1/2)
        /// </summary>
        private void ImportResToCache(string sourcePath, ImportCacheFinish finish, System.Action<float> progressAction, bool bCover = true)
        {
            ResFactory.Instance.ImportResToCache(sourcePath, finish, progressAction, bCover);
        }

        /// <summary>
        /// 加载整个Package(2/2)
        /// </summary>
        private void LoadAll3DP(LoadSavePackageEvent loadFinished, PackageProgressEvent loadProgress)
        {
            //加载.ui文件
            RootNode sceneNode = SceneNodeFactory.CreateSceneNode(SceneNodeType.Link3DP) as RootNode;

            // index.ui sits at the temp root, the same place ScenesPacker writes it before
            // compressing.
            string path = Path.Combine(TEMP_DIR, INDEX_3DP);

            if (path != string.Empty)
            {
                sceneNode.LoadFromLocalFile(path, LoadMode.Memory);
            }


            var iter = sceneNode.Infos.GetEnumerator();


            ScenesInfoParser parser = new ScenesInfoParser();
            List<SceneInfo> _SceneInfoList = parser.Parse(iter);
            // The list is stored on the package before any scene loads, so the finish callback can
            // check its Count.
            packageInst.SceneInfoList = _SceneInfoList;



            bool bFinish = true;

            // Only scenes not marked NotLoad are awaited; with zero of them the load finishes at
            // once.
            int scenesCount = CalcLoadSceneCount(_SceneInfoList);
            if (scenesCount == 0)
            {
                LoadScenesFinished(loadFinished, loadProgress, sceneNode);
            }
            else
            {
                for (int i = 0; i < _SceneInfoList.Count; i++)
                {
                    SceneInfo sceneinfo = _SceneInfoList[i];
                    if (sceneinfo.Mode == LoadMode.NotLoad)
                        continue;

                    //记载场景节点
                    
                    Scene scene_node = new Scene(sceneinfo.SceneID);
                    scene_node.Name = sceneinfo.SceneName;
                    scene_node.Mode = sceneinfo.Mode;
                    packageInst.AddScene(sceneinfo.SceneID, scene_node);

                    // DefaultScene is set only when the index holds exactly one entry, NotLoad
                    // entries included in that count.
                    if (_SceneInfoList.Count == 1)
                    {
                        packageInst.DefaultScene = scene_node;
                    }
                    
                    //加载当前Scene下面的子节点
                    if (sceneinfo.Mode != LoadMode.NotLoad)
                    {
                        // Every handler shares the captured scenesCount and bFinish, so only the
                        // last scene to report runs LoadScenesFinished, and bFinish stops it
                        // running twice.
                        scene_node.LoadSceneFinishedEvent += delegate (Scene page, bool success)
                        {
                            // Passing true keeps the scene root's world position while moving it
                            // under the package root.
                            page.Root.RealObject.transform.SetParent(packageInst.Root.transform, true);

                            scenesCount--;
                            //设置scene节点的parent
                            if (scenesCount == 0)
                            {
                                if (bFinish)
                                {
                                    bFinish = false;
                                    LoadScenesFinished(loadFinished, loadProgress, sceneNode);
                                }

                            }

                            // The broadcast comes after the finish check, so for the last scene it
                            // follows loadFinished.
                            MessageHelper.BroadcastMsg("LoadAllSceneNodeFinished", new object[] { page.SceneID });

                        };
                        // The handler is subscribed before Load, so it is in place even if Load
                        // completes straight away.
                        scene_node.Load(sceneinfo.ResourceID, sceneinfo.Mode);
                    }

                }
            }


        }

        /// <summary>
        /// Parent links are restored only here, once every scene exists, since a link can point
        /// into another scene; the temporary index node is destroyed last.
        /// </summary>
        private void LoadScenesFinished(LoadSavePackageEvent loadFinished, PackageProgressEvent loadProgress, RootNode sceneNode)
        {

            SetSceneRootParent(sceneNode);

            // loadProgress and loadFinished may be null on this path.
            loadProgress?.Invoke(1);

            loadFinished?.Invoke(true);

            sceneNode.Destroy();
        }

        /// <summary>
        /// Counts entries whose Mode is not NotLoad; an empty list gives 0.
        /// </summary>
        private int CalcLoadSceneCount(List<SceneInfo> scenesInfo)
        {
            int count = 0;
            foreach (var item in scenesInfo)
            {
                if (item.Mode != LoadMode.NotLoad)
                    count++;
            }
            return count;
        }


       
        /// <summary>
        /// 建立层级关系
        /// </summary>
        /// <param name="root"></param>
        private void SetSceneRootParent(RootNode root)
        {
            // Key and Value are read through the non-generic enumerator.
            System.Collections.IDictionaryEnumerator iter = root.Infos.GetEnumerator();
            // Hierarchy keys look like "parent/<childRootGuid>" with values
            // "<sceneRootGuid>/<nodeGuid>", as ScenesPacker.SaveSceneRootParent writes them.
            while (iter.MoveNext())
            {
                string[] keys = (iter.Key as string).Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (keys.Length > 1)
                {
                    string[] values = (iter.Value as string).Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);

                    Scene values0 = null;
                    Scene keys1 = null;

                    // Both scenes are found by comparing each loaded scene's root Guid against the
                    // two IDs in one pass.
                    foreach (Scene item in packageInst.Scenes)
                    {
                        if (item.RootSceneNode.Guid == values[0])
                        {
                            values0 = item;
                        }
                        if (item.RootSceneNode.Guid == keys[1])
                        {
                            keys1 = item;
                        }
                    }

                    // A link is skipped when either side was not loaded, for example a scene
                    // marked NotLoad.
                    if (keys1 == null || values0 == null)
                        continue;

                    // Equal halves such as "A/A" mean the parent is scene A's root; "A/N" means
                    // node N inside scene A.
                    if (values[0] != values[1]) //SceneNode
                    {

                        keys1.RootSceneNode.RealObject.transform.SetParent(

                                values0.RootSceneNode.GetSceneNode(values[1]).RealObject.transform
                            );
                    }
                    else //Scene
                    {
                        keys1.RootSceneNode.RealObject.transform.SetParent(values0.RootSceneNode.RealObject.transform);
                    }
                }
            }
        }

        /// <summary>
        /// Always leaves TEMP_DIR existing and empty, deleting any earlier contents.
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
        }
    }
}
