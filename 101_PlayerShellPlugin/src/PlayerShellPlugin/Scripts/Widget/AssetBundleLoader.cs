/*
 * Loads Unity asset bundles from StreamingAssets/PlayerShellPlugin and keeps every asset they
 * contain in memory, keyed by lowercase asset path. LoadLocalAsset reads a bundle once, copies out
 * all its assets into the shared _unityObjects cache and releases the bundle file. The public
 * getters first make sure their bundle is loaded, then build a path and look it up in that cache.
 * The constructor preloads the UI bundle and "light1".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayerShellPlugin.Common;

namespace PlayerShellPlugin.Scripts.Widget
{
    public class AssetBundleLoader
    {
        private const string UiPrefabName = "modelcontrolpanel";
        private const string UiPrefabPrefix = "assets/buildresource/_base/_prefab/";

        private const string LightPrefabPrefix = "assets/buildresource/_skybox/";
        private const string PrefabSuffix = ".assetbundle";
        /// <summary>
        /// Bundles that failed to load are not added here, so the next request tries them again.
        /// </summary>
        private readonly List<string> _loadedAssetbundle = new List<string>();
        private readonly Dictionary<string, UnityEngine.Object> _unityObjects = new Dictionary<string, UnityEngine.Object>();

        public AssetBundleLoader()
        {
            LoadLocalAsset(UiPrefabName);
            LoadLocalAsset("light1");
        }
        private bool LoadLocalAsset(string abName)
        {
            #region assetbundle
            if (_loadedAssetbundle.Contains(abName)) { return true; }
            string path = string.Format("{0}/PlayerShellPlugin/", Application.streamingAssetsPath);
            string bundlePath = string.Format("{0}{1}{2}", path, abName, PrefabSuffix);
            // Loads synchronously; for example, abName "light1" opens
            // ".../PlayerShellPlugin/light1.assetbundle".
            AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);
            if (bundle == null) { PlayerShellPlugin.Common.Log.PlayerLogger.LogError("load fall :" + bundlePath); return false; }
            string[] assetNames = bundle.GetAllAssetNames();
            foreach (var prefabName in assetNames)
            {
                UnityEngine.Object ob = bundle.LoadAsset(prefabName);
                // Add throws if another bundle has already cached the same asset path.
                _unityObjects.Add(prefabName, ob);
            }
            // Passing false frees the bundle's file data but keeps the objects loaded from it
            // alive, which keeps the cache valid.
            bundle.Unload(false);
            _loadedAssetbundle.Add(abName);
            #endregion
            return true;
        }

        /// <summary>
        /// ui预制体
        /// </summary>
        /// <param name="prefabName"></param>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public UnityEngine.Object LoadFromUiAssetBundle(string prefabName, bool fullPath = false)
        {
            bool load = LoadLocalAsset(UiPrefabName);
            if (!load) return null;

            string path = "";
            if (fullPath)
            {
                path = prefabName;
            }
            else
            {
                // No extension is appended, so prefabName must carry one: "Panel.prefab" becomes
                // "assets/buildresource/_base/_prefab/panel.prefab" after lowering.
                path = string.Format("{0}{1}", UiPrefabPrefix, prefabName);
            }

            //341 ' 上次是因为大小写不统一导致
            path = path.ToLower();
            UnityEngine.Object unityObject = null;
            _unityObjects.TryGetValue(path, out unityObject);
            if(unityObject == null)
            {
                PlayerShellPlugin.Common.Log.PlayerLogger.LogError("load prefab fall :" + path);
                return null; 
            }
            return unityObject;
        }

        /// <summary>
        /// 获取Assetbundle 环境光match
        /// </summary>
        /// <param name="lightName"></param>
        /// <param name="skyName"></param>
        /// <param name="index"></param>
        /// <param name="loadFinish"></param>
        public void GetLightFromAssetBundle(string lightName, string skyName, string index, Action<string, UnityEngine.Object> loadFinish)
        {
            var load = LoadLocalAsset(lightName);
            // On failure the callback receives lightName as its first argument, while success
            // passes index.
            if (!load) { loadFinish(lightName, null); return; }
            string path = string.Format("{0}{1}.mat", LightPrefabPrefix, skyName);
            path = path.ToLower();

            UnityEngine.Object unityObject = null;
            _unityObjects.TryGetValue(path, out unityObject);

            // The callback runs synchronously, with a null object and no log entry when the bundle
            // has no material named skyName under the skybox prefix.
            loadFinish(index, unityObject);
        }
    }
}
