using System.Linq;
using Autofac;
using NAssetsDatabase.Common;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// The asset layer's runtime: Initialize makes the hidden updater that applies queued asset requests each frame;
    /// UnloadUnusedAssets destroys the loaded assets that no binding holds any more.
    /// </summary>
    public static class NAssetResources
    {
        private static AssetUpdater _updater;

        public static void Initialize()
        {
            if (_updater != null) return;
            var go = new GameObject("NAssetResources") { hideFlags = HideFlags.HideAndDontSave };
            Object.DontDestroyOnLoad(go);
            _updater = go.AddComponent<AssetUpdater>();
            _updater.AssetQueue = DependencyInjection.Container.Resolve<IAssetQueue>();
        }

        public static void UnloadUnusedAssets()
        {
            var database = NAssetDependencyInjection.Resove<IAssetDatabase>();
            foreach (var asset in database.Datas.Values.Where(a => a.RefCount <= 1).ToList())
                database.DestroyAsset(asset);
            Resources.UnloadUnusedAssets();
        }
    }
}
