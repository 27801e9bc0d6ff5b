/*
 * Unpacks a scene package and rebuilds its scenes. Load makes a fresh timestamped folder under the
 * temp directory and can clear all current scenes first. It then unzips the package there through
 * a temporary ZipController object and imports the unpacked resources into the cache. After that,
 * LoadAll3DP reads index.3dp to create and load one scene for each top-level entry. Progress comes
 * in two parts: the cache import fills 0 to 0.5, and 1 is reported once every scene has finished
 * loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarreLor;
using Newtonsoft.Json;
using ResTransfer;
using System.IO;
using SceneMgr;

/// <summary>
/// Result callback of a package load. listScene is null on failure.
/// </summary>
public delegate void LoadPackageEvent(bool isSuccess,List<Scene> listScene);
namespace SceneMgr {
    class ScenesLoader {
        /// <summary>
        /// Each Load gets its own subfolder below this one, created by CreateFolder.
        /// </summary>
        private string TEMP_DIR = Application.persistentDataPath + "/temp/";     //压缩解压临时文件夹
        private string fileName;

        private string tempFolder = "";

        /// <summary>
        /// Name of the index file inside the package, the file ScenesPacker writes.
        /// </summary>
        string INDEX_3DP = "index.3dp";
        public ScenesLoader(string fileName) {
            this.fileName = fileName;
        }

        /// <summary>
        /// loadFinished must not be null, while loadProgress may be. With IsReset the SceneManager
        /// is cleared before unzipping, so the package's scenes replace the current ones instead of
        /// joining them.
        /// </summary>
        public void Load(LoadPackageEvent loadFinished, PackageProgressEvent loadProgress, bool IsReset = true) {
            CreateFolder();
            if (IsReset)
            {
                SceneManager.Instance.Clear();
            }
            GameObject zipController = new GameObject("ZipController");
            ZipController controller = zipController.AddComponent<ZipController>();
            // The unzip result arrives here. The ZipController object is destroyed at the end
            // whether the unzip succeeded or not.
            controller.UnZipPackageEvent += (bool success) =>
            {
                if (success)
                {
                    ImportResToCache(tempFolder, (List<string> listGuids, string errMsg) => {
                        if (string.IsNullOrEmpty(errMsg))
                        {
                            LoadAll3DP(loadFinished, loadProgress);
                        }
                        else
                        {
                            Debug.Log(errMsg);
                            loadFinished(false, null);
                        }
                        // The unpacked folder is deleted once the import callback has run, whether
                        // or not the import succeeded.
                        Directory.Delete(tempFolder,true);
                    }, (float progress) => {
                        if (loadProgress != null)
                        {
                            // Import progress is halved so that it fills only the first half of
                            // the overall range.
                            loadProgress(progress / 2);
                        }
                    }, true);
                }
                else
                {
                    loadFinished(success, null);
                }
                Object.Destroy(zipController);
            };
            controller.StartUnZip(fileName, tempFolder);
        }

        void ImportResToCache(string sourcePath, ImportCacheFinish finish, System.Action<float> progressAction, bool bCover = true)
        {
            ResFactory.Instance.ImportResToCache(sourcePath, finish, progressAction, bCover);
        }

        void LoadAll3DP(LoadPackageEvent loadFinished, PackageProgressEvent loadProgress)
        {
            // A temporary Link3DP root loads index.3dp. In its Infos, keys with no '/' are scene
            // guids mapped to each scene's stored reference, except DependResources, which holds
            // JSON dependency data. Keys with a '/', such as "parent/<guid>", are skipped by this
            // loop.
            SceneMgr.RootNode root = SceneMgr.SceneNodeFactory.CreateSceneNode(SceneNodeType.Link3DP) as SceneMgr.RootNode;
            string localPath = tempFolder + INDEX_3DP;
            if (localPath != string.Empty)
            {
                root.LoadFromLocalFile(localPath, LoadMode.Memory);
            }
            List<string> str3dp = new List<string>();
            List<string> guids = new List<string>();
            IDictionaryEnumerator iterator = (IDictionaryEnumerator)root.Infos.GetEnumerator();
            List<DependResource> listRes = new List<DependResource>();
            while (iterator.MoveNext())
            {
                if ((iterator.Key as string).Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries).Length==1)
                {
                    if (iterator.Key.ToString() != "DependResources")
                    {
                        guids.Add(iterator.Key.ToString());
                        str3dp.Add(iterator.Value.ToString());
                    }
                if (iterator.Key.ToString() == "DependResources")
                {
                    listRes = JsonConvert.DeserializeObject<List<DependResource>>(iterator.Value.ToString());
                }
                }
            }
            int sceneCount = guids.Count;
            bool bFinish = true;
            List<Scene> scenes = new List<Scene>();
            for (int i = 0; i < str3dp.Count; i++)
            {
                string guid = guids[i];
                // A guid already used by a loaded scene is replaced with a new one, so loading the
                // same package twice without a reset gives the second copies fresh ids. The
                // dependency lookup below still matches on the original guid from the index.
                if (SceneManager.Instance.IsContainScene(guid))
                {
                    guid = System.Guid.NewGuid().ToString();
                }
                Scene scene = SceneManager.Instance.InternalCreateScene(guid, false);
                if (listRes.Count > 0)
                {
                    foreach(DependResource x in listRes)
                    {
                        if (x.guid == guids[i])
                        {
                            scene.RootSceneNode.DependResourceIDs = x.dependResource;
                        }
                    }
                }
                scenes.Add(scene);
                // Completion is counted down from the number of scenes. bFinish makes the final
                // callback run once. That callback reports success for all scenes whatever each
                // scene's own flag was, and then destroys the index root.
                scene.LoadSceneFinishedEvent += (Scene page, bool success) => {
                    --sceneCount;
                    if (sceneCount == 0)
                    {
                        if (bFinish)
                        {
                            bFinish = false;
                            if (loadProgress != null)
                                loadProgress(1);
                            loadFinished(true, scenes);
                            root.Destroy();
                        }
                    }
                };
                scene.Load(str3dp[i], LoadMode.Memory, null, null);
            }
        }

        /// <summary>
        /// Reparents scene roots from "parent/&lt;childGuid&gt;" entries whose value is
        /// "&lt;parentSceneGuid&gt;/&lt;nodeGuid&gt;". When the two guids differ, the child
        /// attaches under that node's object. When they are equal, it attaches directly under the
        /// parent scene's root object.
        /// </summary>
        void SetSceneRootParent(RootNode root)
        {
            IDictionaryEnumerator iterator = (IDictionaryEnumerator)root.Infos.GetEnumerator();
            while (iterator.MoveNext())
            {
                string[] key = (iterator.Key as string).Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (key.Length > 1)
                {
                    string[] value = (iterator.Value as string).Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                    Scene parentScene = null;
                    Scene childScene = null;
                    foreach (Scene tempscene in SceneManager.Instance.Scenes)
                    {
                        if (tempscene.RootSceneNode.Guid == value[0])
                        {
                            parentScene = tempscene;
                        }
                        if (tempscene.RootSceneNode.Guid == key[1])
                        {
                            childScene = tempscene;
                        }
                    }
                    if (value[0] != value[1])
                    {
                        childScene.RootSceneNode.RealObject.transform.SetParent(parentScene.RootSceneNode.GetSceneNode(value[1]).RealObject.transform);
                    }
                    else
                    {
                        childScene.RootSceneNode.RealObject.transform.SetParent(parentScene.RootSceneNode.RealObject.transform);
                    }
                }
            }
        }

        void CreateFolder()
        {
            if (!Directory.Exists(TEMP_DIR))
            {
                Directory.CreateDirectory(TEMP_DIR);
            }
            // The folder name is the current time down to milliseconds, so each load unpacks into
            // its own directory.
            System.DateTime currentTime = new System.DateTime();
            currentTime = System.DateTime.Now;
            string str = currentTime.ToString("yyyyMMddhhmmssfff");
            tempFolder = TEMP_DIR + str + "/";
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }
        }
    }
    
}
