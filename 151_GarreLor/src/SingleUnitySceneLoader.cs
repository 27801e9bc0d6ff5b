/*
 * Loads the first scene held in an asset bundle additively and keeps it as a separate Scene,
 * rather than merging it. After the base loader opens the bundle, AbLoaderFinish starts a
 * coroutine. The coroutine derives the scene name from the bundle's first scene path, loads it and
 * registers the new instance in SceneMgr.Scenes. It then unloads the bundle and calls
 * ResLoaderFinish. GetLoaderData then copies the Scene into the result and sets an error when no
 * scene was captured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GarreLor
{
    internal class SingleUnitySceneLoader : ABLoader
    {
        private LoaderResType m_LoaderResType = LoaderResType.UnityScene;
        private UnityEngine.SceneManagement.Scene m_go;
        private AsyncOperation m_ao;
        private AssetBundleRequest m_abr;

        public SingleUnitySceneLoader()
        {
            this.resLoaderData = new SingleUnitySceneABLoaderData();
        }

        public override LoaderResType GetResType()
        {
            return m_LoaderResType;
        }

        protected override void GetLoaderData()
        {
            base.GetLoaderData();
            var data = this.resLoaderData as SingleUnitySceneABLoaderData;
            if (data != null)
            {
                data.go = m_go;
                // An empty or null scene name is taken as no scene loaded.
                if (string.IsNullOrEmpty(m_go.name))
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
            var goLoaderData = this.resLoaderData as SingleUnitySceneABLoaderData;
            // Without an opened bundle the callback still runs once, and the error set in
            // GetLoaderData reports the missing scene.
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

                //目前本地文件加载只能对第一个场景文件加载
                string scenePath = scenes[0];

                // Example: "Assets/Scenes/Room.unity" gives firstIndex 14 and unexIndex 18, so
                // scName is "Room"; the path must have a dot after its last slash, or Substring
                // throws.
                int firstIndex = scenePath.LastIndexOf("/") + 1;
                int unexIndex = scenePath.LastIndexOf("."); // 找到最后一个 . 的下标
                string scName = scenePath.Substring(firstIndex, unexIndex - firstIndex);
                //加载场景
                m_ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
                yield return m_ao;

                UnityEngine.SceneManagement.Scene[] mergedScene = new UnityEngine.SceneManagement.Scene[UnityEngine.SceneManagement.SceneManager.sceneCount];
                for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; ++i)
                {
                    mergedScene[i] = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
                }
                UnityEngine.SceneManagement.Scene mergedCurScene = mergedScene[0];
                foreach (var item in mergedScene)
                {
                    // Only a same-named scene not yet registered is taken, so loading one bundle
                    // twice selects the newer instance; if none matches, the fallback is the first
                    // loaded scene.
                    if (item.name.Equals(scName))
                    {
                        if(SceneMgr.Scenes == null || !SceneMgr.Scenes.Contains(item))
                        {
                            mergedCurScene = item;//获得刚加载场景
                            if(SceneMgr.Scenes == null)
                            {
                                SceneMgr.Scenes = new List<UnityEngine.SceneManagement.Scene>();
                            }
                            SceneMgr.Scenes.Add(item);
                        }
                       
                    }
                }

                m_go = mergedCurScene;

            }
            else
            {
                Debug.LogError("asset format error");
                // Unload(false) keeps objects already loaded from the bundle; the bundle manager's
                // record is dropped as well, and the callback is still made once.
                goLoaderData.ab.Unload(false);
                AssetBundleMgr.GetInstance().UnLoadAssetBundle(this.resLoaderData.filePath, true);
                if (TLoaderFinished != null)
                {
                    TLoaderFinished();
                }
                yield break;
            }

            // The bundle is unloaded before notifying, so the callback sees only the loaded scene,
            // not an open bundle.
            goLoaderData.ab.Unload(false);

            AssetBundleMgr.GetInstance().UnLoadAssetBundle(this.resLoaderData.filePath, true);

            if (TLoaderFinished != null)
            {
                TLoaderFinished();
            }
        }

        /// <summary>
        /// Reports 0 until the scene load starts, so the bundle-opening phase shows no progress.
        /// </summary>
        public override float GetLoaderProgress()
        {
            if (m_ao != null)
            {
                return m_ao.progress;
            }
            return 0;
        }
    }
}
