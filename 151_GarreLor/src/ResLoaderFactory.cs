/*
 * Throttles resource loading through a lazily created singleton MonoBehaviour whose Update starts
 * queued requests. LoadResource sorts each request into an asset-bundle queue or an "other" queue
 * by its LoaderResType. Each frame, Update starts at most one request from each queue, within that
 * queue's concurrency limit. LoadRes picks a concrete loader and counts the request as running.
 * The loader's completion callback decrements the count, reports progress 1 and forwards the
 * result. Scene loads bypass the queues: they start at once, always with SingleUnitySceneLoader,
 * and are tracked by their own counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarreLor
{
    //1. 加载资源，传入路径和加载完成的回调。
    //2. 实现Loader，Loader根据类型调用具体的函数。通过Lib of AB/AB 加载。


    //2020-09-10 LoadFinished 回调资源为ResLoaderData
    internal class ResLoaderFactory : MonoBehaviour
    {
        /// <summary>
        /// Created on first access as a new GameObject marked DontDestroyOnLoad, so the queues and
        /// counters survive scene changes and Update keeps running.
        /// </summary>
        public static ResLoaderFactory Instance {
            get {
                if (s_LoaderFactory == null) {
                    s_LoaderFactory = new GameObject("ResLoaderFactory").AddComponent<ResLoaderFactory> ();
                    GameObject.DontDestroyOnLoad (s_LoaderFactory.gameObject);
                }
                return s_LoaderFactory;
            }
        }

        private static ResLoaderFactory s_LoaderFactory;

        /// <summary>
        /// Pending requests wait in these lists in arrival order; an item is removed when it is
        /// started.
        /// </summary>
        private List<LoadData> ListAbLoaderDatas = new List<LoadData>();
        private List<LoadData> ListOtherloaderDatas = new List<LoadData>();
        private List<LoadData> ListScenes = new List<LoadData>();

        /// <summary>
        /// Limits on concurrent loads: bundle loads may reach 2, but a non-important bundle load
        /// starts only while none is running, scenes 1, others 3.
        /// </summary>
        private int maxAbLoadCount = 2;
        private int maxNotImportantAbLoadCount = 1;
        private int curAbloadCount = 0;
        private int maxSceneLoadCount = 1;
        private int curSceneloadCount = 0;
        private int maxOtherloadCount = 3;
        private int curOtherLoadCount = 0;

        private void Update()
        {
            // Starts at most one "other" request per frame, even if several slots are free.
            if (curOtherLoadCount < maxOtherloadCount)
            {
                if (ListOtherloaderDatas.Count > 0)
                {
                    LoadData loadData = ListOtherloaderDatas[0];
                    ListOtherloaderDatas.RemoveAt(0);
                    LoadRes(loadData);
                }
            }

            // Important bundle requests are searched first, and the earliest queued important one
            // is started.
            if (curAbloadCount < maxAbLoadCount)
            {
                bool flag = false;
                if (ListAbLoaderDatas.Count > 0)
                {
                    for (int i = 0; i < ListAbLoaderDatas.Count; i++)
                    {
                        if (ListAbLoaderDatas[i].Important)
                        {
                            flag = true;
                            LoadData loadData = ListAbLoaderDatas[i];
                            ListAbLoaderDatas.RemoveAt(i);
                            LoadRes(loadData);
                            break;
                        }
                    }
                    //优先加载严重资源,没有严重资源时加载一般资源
                    if (!flag)
                    {
                        // Example: with one bundle load running (curAbloadCount 1), only
                        // non-important items queued: 1 < 1 fails, nothing starts; an important
                        // item would start, making the count 2.
                        if (curAbloadCount < maxNotImportantAbLoadCount)
                        {
                            LoadData loadData = ListAbLoaderDatas[0];
                            ListAbLoaderDatas.RemoveAt(0);
                            LoadRes(loadData);
                        }
                    }
                }
            }

            // Scene entries are taken one per frame while fewer than maxSceneLoadCount scene loads
            // run.
            if(curSceneloadCount < maxSceneLoadCount)
            {
                if(ListScenes.Count > 0)
                {
                    LoadData loadData = ListScenes[0];
                    ListScenes.RemoveAt(0);
                    LoadScene(loadData);
                }
            }
        }

        /// <summary>
        /// A null or empty path is dropped silently, and no callback ever fires for it.
        /// </summary>
        public void LoadResource(LoaderResType loaderType, string path, DelegateLoadFinished dgLoadFinished, Action<LoadProgress> progressAction, bool important)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            LoadData loadData = new LoadData(loaderType, path, dgLoadFinished, progressAction, important);
            LoadResource(loadData);
        }

        public void LoadResource(LoadData loadData)
        {
            if (loadData == null)
            {
                return;
            }
            // Queue choice follows IsAbLoader; for example Texture2D and Text go to the "other"
            // queue, GameObject and UnityScene to the bundle queue.
            if (IsAbLoader(loadData.LoaderType))
            {
                ListAbLoaderDatas.Add(loadData);
            }
            else
            {
                ListOtherloaderDatas.Add(loadData);
            }

            return;
        }

        private void LoadRes(LoadData loadData)
        {
            if (loadData == null)
            {
                return;
            }
            // A request with type None is not counted as running; it reports progress 1 and an
            // error result, but only when a progress callback was given.
            if (loadData.LoaderType == LoaderResType.None)
            {
                Debug.LogError("ResLoaderFactory LoadRes Error! LoadData.LoaderType Can not be None!");
                if (loadData.ProgressAction != null)
                {
                    loadData.ProgressAction(new LoadProgress(() =>
                    {
                        return 1;//加载错误时直接设置为完成状态1
                    }));
                    ResLoaderData resLoaderData = new ResLoaderData();
                    resLoaderData.errorMsg = "ResLoaderFactory LoadRes Error! LoadData.LoaderType Can not be None!";
                    loadData.DgLoadFinished(resLoaderData);
                }
                return;
            }

            // The running count goes up before the loader starts and comes down in its completion
            // callback, so it must match IsAbLoader both times.
            if (IsAbLoader(loadData.LoaderType))
            {
                curAbloadCount++;
            }
            else
            {
                curOtherLoadCount++;
            }
           
            ResLoader loader = null;
            // Types without a case here, such as Movie, ScriptableObject and VoxTerrain, get a
            // plain ResLoader.
            switch (loadData.LoaderType)
            {
                case LoaderResType.Texture2D:
                    loader = new TextureLoader();
                    break;
                case LoaderResType.AudioClip:
                    loader = new AudioLoader();
                    break;
                case LoaderResType.Animation:
                    loader = new AnimationABLoader();
                    break;
                case LoaderResType.AnimationArray:
                    loader = new AnimationArrayABLoader();
                    break;
                case LoaderResType.Buffer:
                    loader = new ByteLoader();
                    break;
                case LoaderResType.Text:
                    loader = new StringLoader();
                    break;
                case LoaderResType.Prefab:
                    loader = new UnityGameObjectPrefabLoader();
                    break;
                case LoaderResType.GameObject:
                    loader = new GameObjectABLoader();
                    break;
                case LoaderResType.Font:
                    loader = new FontABLoader();
                    break;
                case LoaderResType.Texture2DAB:
                    loader = new Texture2DABLoader();
                    break;
                case LoaderResType.Shader:
                    loader = new ShaderABLoader();
                    break;
                case LoaderResType.PPT:
                    loader = new PPTLoader();
                    break;
                case LoaderResType.UnityScene:
                    loader = new UnitySceneLoader();
                    break;
                case LoaderResType.SkinMateria://单独的材质
                    loader = new MateriaABLoader();
                    break;
                case LoaderResType.TextureList:
                    loader = new TextureListLoader();
                    break;
                default:
                    loader = new ResLoader();
                    break;
            }
            // The caller receives a delegate bound to the live loader, so polling it reads that
            // loader's current progress.
            if (loadData.ProgressAction != null)
            {
                loadData.ProgressAction(new LoadProgress(loader.GetLoaderProgress));
            }
            // The completion callback frees the slot before notifying the caller, so a follow-up
            // request queued inside DgLoadFinished can start on the next Update.
            loader.LoadResource(loadData.Path, (ResLoaderData finished) => {
                if (IsAbLoader(loadData.LoaderType))
                {
                    // Clamped at zero so the counter never goes negative.
                    curAbloadCount = (curAbloadCount - 1) > 0 ? (curAbloadCount - 1) : 0;
                }
                else
                {
                    curOtherLoadCount = (curOtherLoadCount - 1) > 0 ? (curOtherLoadCount - 1) : 0;
                }

                if (loadData.ProgressAction != null)
                {
                    loadData.ProgressAction(new LoadProgress(() =>
                    {
                        return 1;//加载完成时直接设置为完成状态1
                    }));
                }

                loadData.DgLoadFinished(finished);
            });
        }


        /// <summary>
        /// Starts immediately rather than queueing; loaderType is stored in LoadData but the loader
        /// is always SingleUnitySceneLoader.
        /// </summary>
        public void LoadScene(LoaderResType loaderType, string path, DelegateLoadFinished dgLoadFinished, Action<LoadProgress> progressAction= null)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            LoadData loadData = new LoadData(loaderType, path, dgLoadFinished, progressAction, true);
            LoadScene(loadData);
        }
        private void LoadScene(LoadData loadData)
        {
            if (loadData == null)
            {
                return;
            }

            // Counted so that Update's scene queue respects maxSceneLoadCount while this load
            // runs.
            curSceneloadCount++;

            ResLoader loader = new SingleUnitySceneLoader();
            
            if (loadData.ProgressAction != null)
            {
                loadData.ProgressAction(new LoadProgress(loader.GetLoaderProgress));
            }
            loader.LoadResource(loadData.Path, (ResLoaderData finished) => {
                curSceneloadCount = (curSceneloadCount - 1) > 0 ? (curSceneloadCount - 1) : 0;

                if (loadData.ProgressAction != null)
                {
                    loadData.ProgressAction(new LoadProgress(() =>
                    {
                        return 1;//加载完成时直接设置为完成状态1
                    }));
                }

                loadData.DgLoadFinished(finished);
            });
        }


        /// <summary>
        /// Bundle-backed types, which share the two-level important and non-important limits.
        /// </summary>
        private bool IsAbLoader(LoaderResType loaderType)
        {
            if(loaderType == LoaderResType.Animation || loaderType == LoaderResType.AnimationArray || loaderType == LoaderResType.UnityScene
                || loaderType == LoaderResType.GameObject || loaderType == LoaderResType.Font || loaderType == LoaderResType.Texture2DAB || loaderType == LoaderResType.Shader
                || loaderType == LoaderResType.PPT || loaderType == LoaderResType.SkinMateria || loaderType == LoaderResType.TextureList )
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// One load request: what to load, where from, whom to notify and whether it jumps ahead of
    /// non-important bundle loads.
    /// </summary>
    public class LoadData
    {
        public LoadData(LoaderResType loaderType,
            string path,
            DelegateLoadFinished dgLoadFinished,
            Action<LoadProgress> progressAction,
            bool important)
        {
            LoaderType = loaderType;
            Path = path;
            DgLoadFinished = dgLoadFinished;
            LoadStatus = LoadStatus.Waiting;
            ProgressAction = progressAction;
            Important = important;
        }
        public LoaderResType LoaderType { get; set; }
        public string Path { get; set; }
        public DelegateLoadFinished DgLoadFinished { get; set; }
        public LoadStatus LoadStatus { get; set; }
        public Action<LoadProgress> ProgressAction;
        public bool Important { get; set; }
    }
}
