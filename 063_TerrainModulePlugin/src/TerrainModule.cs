/*
 * Sets up an on-demand terrain module that, when initialized, makes sure a download helper object
 * exists, loads a platform-specific asset bundle into the terrain manager, and subscribes to a
 * terrain-load message. Both that message and the public Load lead into a private Load that allows
 * one terrain load at a time. Requests that arrive while a load is running are queued, and each
 * completion starts the next one. GetBuildParam reports the most recently started resource id.
 */
using UnityEngine;
using Tomato.Modularity;
using TerrainModulePlugin;
using VoxelTerrainCore;
using System.Collections;
using System.Collections.Generic;
using System;
using CustomTypeInterface;
using Welrazo.MessageHelper;

namespace TerrainModulePlugin
{
	[Module(ModuleName = "TerrainModulePlugin", OnDemand = true)]
	public class TerrainModule : IModule, ICustomTypeFactory
	{
        /// <summary>
        /// Requests that arrived during a running load; one is dequeued per completed load, so they
        /// run in arrival order.
        /// </summary>
        private readonly Queue<Action> nextActionQueue = new Queue<Action>();
        private bool loading;
        private String currentResourceId;

		public void Initialize(object parameter)
		{
			Debug.Log("TerrainModulePlugin.Initialize");

			if(DownloadResourceCoroutineInstance.Instance == null)
			{
				// An object found by name is reused, and the component is added only if it is
				// missing, so no duplicate is created.
				GameObject downloadObj  = GameObject.Find("DownloadResourceObj");
				if (downloadObj == null) {
					downloadObj = new GameObject("DownloadResourceObj");
				}
					if (downloadObj.GetComponent<DownloadResourceCoroutineInstance>() == null) {
					downloadObj.AddComponent<DownloadResourceCoroutineInstance>();
				}
            }

			string path;
			if (Application.platform == RuntimePlatform.Android) 
			{
				path = "/TerrainModulePlugin/TerrainModulePlugin-Android.assetbundle";
			}  
			else 
			{
				path = "/TerrainModulePlugin/TerrainModulePlugin.assetbundle";
			}
		
			AssetBundleResLoader tAssetBundleResLoader = new AssetBundleResLoader(AssetUtils.LoadAssetSync(path).assetBundle);
			TerrainMgr.Instance.Init(tAssetBundleResLoader);

			MessageHelper.AddListener<String>("TerrainModulePlugin_LoadNDRTerrain", OnReceiveLoadTerrainMessage);
        }

        private void OnReceiveLoadTerrainMessage(String resourceId)
        {
			Load(resourceId, null, null, null);
        }

		public string GetBuildParam(GameObject obj)
		{
            return currentResourceId;
        }

		public List<string> GetDependResourceIDs(GameObject go)
		{
			return null;
		}

		public void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data = null)
		{
			// When data is given, it must be a Camera, or the cast throws.
			Camera camera = data == null ? Camera.main : (Camera)data;
			Load(buildParam, camera, loadProgress, loadFinished);
		}

        private void Load(String resourceId, Camera camera, Action<float> loadProgress, Action<Boolean, GameObject> loadFinished)
        {
            if (loading)
            {
                nextActionQueue.Enqueue(() => Load(resourceId, camera, loadProgress, loadFinished));
                return;
            }

            loading = true;
            // This is set when the load starts, so GetBuildParam already returns it while the
            // terrain is still loading.
            currentResourceId = resourceId;
            TerrainMgr.Instance.LoadPlayModeTerrain(resourceId, camera, loadProgress, (success, terrain) =>
            {
                if (loadFinished != null)
                {
                    loadFinished.Invoke(success, terrain);
                }

                // This is cleared before dequeuing so the queued Load passes the loading check and
                // starts, instead of queuing itself again.
                loading = false;
                if (nextActionQueue.Count > 0)
                {
                    nextActionQueue.Dequeue().Invoke();
                }
            });
        }
    }
}
