/*
 * Loads asset-bundle content as a single GameObject. When the bundle has a scene, it first
 * destroys any existing "SceneRoot" object. It then loads the first scene additively, merges it
 * into the active scene and returns the new "SceneRoot". A bundle without scenes that is not a
 * streamed scene bundle yields its first GameObject instead. GetResType starts as GameObject and
 * switches to UnityScene on the scene path. GetLoaderProgress follows the same switch, and both
 * branches unload the bundle and call the finish callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GarreLor
{
    internal class UnitySceneLoader : ABLoader
    {
        private LoaderResType m_LoaderResType = LoaderResType.GameObject;
        private GameObject m_go;
        private AsyncOperation m_ao;
        private AssetBundleRequest m_abr;

        public UnitySceneLoader()
        {
            this.resLoaderData = new UnitySceneABLoaderData();
        }

        public override LoaderResType GetResType()
        {
            return m_LoaderResType;
        }

        protected override void GetLoaderData()
        {
            base.GetLoaderData();
            var data = this.resLoaderData as UnitySceneABLoaderData;
            if (data != null)
            {
                data.go = m_go;
                if (m_go == null)
                {
                    data.errorMsg = "m_go is null";
                }
                else
                {
                    // Also runs once the bundle is open, before the scene is there: that error is dropped.
                    data.errorMsg = "";
                }
            }
        }

        protected override void AbLoaderFinish()
        {
            CoroutineMgr.StartCoroutine(AsycLoadeAsset(this.ResLoaderFinish));
        }

        protected IEnumerator AsycLoadeAsset(Action TLoaderFinished) 
        {
            var goLoaderData = this.resLoaderData as UnitySceneABLoaderData;
            if (goLoaderData == null || goLoaderData.ab == null)
            {
                if (TLoaderFinished != null)
                {
                    TLoaderFinished();
                }
                yield break;
            }
            var scenes = goLoaderData.ab.GetAllScenePaths();
            if (scenes.Length > 0)
            {
                m_LoaderResType = LoaderResType.UnityScene;

                GameObject tmpGameObj = GameObject.Find("SceneRoot");
                // Removing the previous root first means the Find after the merge can only return
                // the newly loaded one; the one-frame wait lets the destruction and unload settle.
                if (tmpGameObj != null)
                {
                    GameObject.DestroyImmediate(tmpGameObj);
                    Resources.UnloadUnusedAssets();
                    yield return new WaitForEndOfFrame();
                }

                //目前本地文件加载只能对第一个场景文件加载
                string scenePath = scenes[0];

                int firstIndex = scenePath.LastIndexOf("/") + 1;
                // Same naming rule as in SingleUnitySceneLoader: "Assets/Scenes/Room.unity" yields
                // "Room", and a path without a dot after its last slash makes Substring throw.
                int unexIndex = scenePath.LastIndexOf("."); // 找到最后一个 . 的下标
                string scName = scenePath.Substring(firstIndex, unexIndex - firstIndex);
                //加载场景
                m_ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
                yield return m_ao;

                // Additive loading leaves the active scene unchanged, so this is the scene that
                // was active before and becomes the merge target.
                UnityEngine.SceneManagement.Scene curScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

                UnityEngine.SceneManagement.Scene[] mergedScene = new UnityEngine.SceneManagement.Scene[UnityEngine.SceneManagement.SceneManager.sceneCount];
                for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; ++i)
                {
                    mergedScene[i] = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
                }
                UnityEngine.SceneManagement.Scene mergedCurScene = mergedScene[0];
                // Picks the last loaded scene named scName, falling back to the first loaded
                // scene.
                foreach (var item in mergedScene)
                {
                    if(item.name.Equals(scName))
                    {
                        mergedCurScene = item;//获得刚加载场景
                    }   
                    
                }
                UnityEngine.SceneManagement.SceneManager.GetSceneByName(scName);

                // MergeScenes moves every object of the loaded scene into the active scene and
                // removes the loaded scene, so the result lives in the active scene.
                UnityEngine.SceneManagement.SceneManager.MergeScenes(mergedCurScene, curScene);

                tmpGameObj = GameObject.Find("SceneRoot");

                m_go = tmpGameObj;

            }
            else
            {
                // A streamed scene bundle with no scene paths cannot give a GameObject, so it is
                // logged, unloaded and finished with no result.
                if (goLoaderData.ab.isStreamedSceneAssetBundle)
                {
                    // scene file error
                    Debug.LogError("asset format error");
                    goLoaderData.ab.Unload(false);
                    AssetBundleMgr.GetInstance().UnLoadAssetBundle(this.resLoaderData.filePath, true);
                    if (TLoaderFinished != null)
                    {
                        TLoaderFinished();
                    }
                    yield break;
                }

                m_abr = goLoaderData.ab.LoadAllAssetsAsync<GameObject>();
                yield return m_abr;
                // Only the first GameObject is used; a bundle with none leaves m_go null, which
                // GetLoaderData reports as an error.
                if (m_abr.allAssets.Length > 0)
                {
                    m_go = m_abr.allAssets[0] as GameObject;
                }
            }

            goLoaderData.ab.Unload(false);

            AssetBundleMgr.GetInstance().UnLoadAssetBundle(this.resLoaderData.filePath, true);

            if (TLoaderFinished != null)
            {
                TLoaderFinished();
            }
        }

        /// <summary>
        /// Reads the scene operation or the asset request, whichever the current type calls for,
        /// and returns 0 before either has started.
        /// </summary>
        public override float GetLoaderProgress()
        {
            if (m_LoaderResType == LoaderResType.UnityScene)
            {
                if (m_ao != null)
                {
                    return m_ao.progress;
                }
            }
            else
            {
                if (m_abr != null)
                {
                    return m_abr.progress;
                }
            }
            return 0;
        }
    }
}
