/*
 * Loads a scene bundle: once the bundle is ready, the bundle's first scene is loaded additively
 * and merged into the active scene when that is a different scene. The resulting scene is made
 * active, and a root object named SceneRoot is looked up. If the bundle holds no scene paths and
 * is not a streamed-scene bundle, the first GameObject asset is loaded instead, as for a model.
 * UnitySceneLoaderData carries both the Scene and that root object; Get returns the object and
 * GetScene returns the scene. Unloading the bundle and calling back are done by TABLoader's finish
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace ABFactory
{
    /// <summary>
    /// 场景资源数据结构
    /// </summary>
    class UnitySceneLoaderData : ABLoaderData
    {
        public Scene Assset
        {
            get
            {
                return sceneDatas;
            }
        }
        public override Scene GetScene()
        {
            return sceneDatas;
        }
        public GameObject Asssets
        {
            get
            {
                return goData; ;
            }
        }
        public override object Get()
        {
            return goData;
        }
        public Scene sceneDatas;
        public GameObject goData;       
    }

    /// <summary>
    /// 场景资源加载器
    /// </summary>
    class UnitySceneLoader : TABLoader<GameObject>
    {
        /// <summary>
        /// Set from the SceneRoot object, or from the first GameObject asset in the fallback.
        /// </summary>
        GameObject m_SceneRoot = null;
        /// <summary>
        /// Kept so GetLoaderProgress can read scene loading progress.
        /// </summary>
        AsyncOperation m_ao = null;
        public UnitySceneLoader()
        {
            resLoaderData = new UnitySceneLoaderData();
        }

        public override AssetBundleType GetResType() { return AssetBundleType.UnityScene; }

        /// <summary>
        /// Sets the root object and error message first, then runs the base steps. Those clear
        /// errorMsg again whenever the bundle itself loaded, and they skip the typed asset part
        /// because this result is not a TABLoaderData.
        /// </summary>
        protected override void GetLoaderData()
        {
            var _loaderData = this.resLoaderData as UnitySceneLoaderData;
            if (_loaderData != null)
            {
                if (m_SceneRoot != null)
                {
                    _loaderData.goData = m_SceneRoot;
                    _loaderData.errorMsg = "";
                }
                else
                {
                    _loaderData.errorMsg = "m_SceneRoot is null";
                }
            }
            base.GetLoaderData();
        }
        /// <summary>
        /// 加载已经加载的 ab 资源。
        /// 缓存的场景资源被移除，可能里面的节点引用还在缓存中，移除了只是不在场景对象下面而已。
        /// 所以针对场景资源来说,使用 scene，加载结束后 SceneManager.SetActiveScene(scendata);场景跳转就不会使用缓存里面的节点数据了
        /// </summary>
        /// <returns>异步加载的任务</returns>
        /// <param name="TLoaderFinished">加载结束后的操作</param>
        protected override IEnumerator AsycLoadeAsset(Action TLoaderFinished)
        {
            // 取出 ABbundle
            UnitySceneLoaderData goLoaderData = this.resLoaderData as UnitySceneLoaderData;
            if (goLoaderData == null || goLoaderData.ab == null)
            {
                if (TLoaderFinished != null)
                {
                    TLoaderFinished();
                }
                yield break;
            }
            // 取出 资源的场景路径
            string[] scenePaths = goLoaderData.ab.GetAllScenePaths();
            if (scenePaths.Length > 0)
            {
                // 解析场景路径取出场景名称
                string scPath = scenePaths[0];
                int beginIndex = scPath.LastIndexOf("/") + 1;
                int endIndex = scPath.LastIndexOf(".");
                string scName = scPath.Substring(beginIndex, endIndex - beginIndex);
                // 异步加载场景
                m_ao = SceneManager.LoadSceneAsync(scName, LoadSceneMode.Additive);
                yield return m_ao;

                Scene acScene = SceneManager.GetActiveScene();
                // Snapshot of every open scene after the load; destScene stays the first one if no
                // other scene has the loaded name.
                Scene[] allScenes = new Scene[SceneManager.sceneCount];
                for (int i = 0; i < SceneManager.sceneCount; ++i)
                {
                    allScenes[i] = SceneManager.GetSceneAt(i);
                }
                Scene destScene = allScenes[0];

                foreach (var scene in allScenes)
                {
                    // Skips the active scene, so a scene is never merged into itself.
                    if (scene != acScene && scene.name.Equals(scName))
                    {
                        destScene = scene;
                        // 合并场景，有信息显示异步解析的时候参数变更了
                        SceneManager.MergeScenes(acScene, destScene);
                        break;
                    }
                }
                SceneManager.SetActiveScene(destScene);
                goLoaderData.sceneDatas = destScene;

                // Looks for SceneRoot among the root objects of the last scene in the snapshot
                // taken before the merge.
                foreach (var singleGo in allScenes[allScenes.Length - 1].GetRootGameObjects())
                {
                    if (singleGo.name == "SceneRoot")
                    {
                        m_SceneRoot = singleGo;
                        break;
                    }
                }
            }
            else
            {
                // With no scene paths, a streamed-scene bundle has nothing to load here and ends
                // without a root.
                if (goLoaderData.ab.isStreamedSceneAssetBundle)
                {
                    MyDebug.Log("加载场景资源， asset format error", LogType.ERROR);
                    if (TLoaderFinished != null)
                    {
                        TLoaderFinished();
                    }
                    yield break;
                }
                MyDebug.Log("加载场景资源失败，尝试使用普通模型的加载方式加载", LogType.ERROR);
                // 异步去加载所有 asset objs
                m_abr = goLoaderData.ab.LoadAllAssetsAsync<GameObject>();
                yield return m_abr;
                if (0 != m_abr.allAssets.Length)
                {
                    m_SceneRoot = m_abr.allAssets[0] as GameObject;
                }
            }
            if (TLoaderFinished != null)
            {
                TLoaderFinished();
            }
        }
        /// <summary>
        /// Reports scene loading progress only; in the asset fallback m_ao stays null and this
        /// returns 0.
        /// </summary>
        public override float GetLoaderProgress()
        {
            if (m_ao != null)
                return m_ao.progress;
            else
                return 0;
        }
        string GetSceneName(string scenePath)
        {
            string res = "";
            int beginIndex = scenePath.LastIndexOf("/") + 1;
            int endIndex = scenePath.LastIndexOf(".");
            res = scenePath.Substring(beginIndex, endIndex - beginIndex);
            return res;
        }
        void MergeScene(string sceneName)
        {
            Scene acScene = SceneManager.GetActiveScene();
            Scene[] allScenes = new Scene[SceneManager.sceneCount];
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                allScenes[i] = SceneManager.GetSceneAt(i);
            }
            Scene destScene = allScenes[0];
            foreach (var scene in allScenes)
            {
                if (scene.name.Equals(sceneName))
                {
                    destScene = scene;
                    SceneManager.MergeScenes(acScene, destScene);
                }
            }
            SceneManager.SetActiveScene(destScene);
        }
        GameObject GetSceneRootGameObject()
        {
            string name = "SceneRoot";
            Scene[] allScenes = new Scene[SceneManager.sceneCount];
            GameObject goRes = null;
            foreach (var singleGo in allScenes[allScenes.Length - 1].GetRootGameObjects())
            {
                if (singleGo.name == name)
                {
                    goRes = singleGo;
                    break;
                }
            }
            if (goRes == null)
            {
                MyDebug.Log("加载的场景资源中，无法找到 SceneRoot 节点");
            }
            return goRes;
        }
    }
}
