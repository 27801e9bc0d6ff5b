/*
 * Editor context-menu helpers on a MonoBehaviour that log asset state: an object's instance ID,
 * whether a named database entry exists and still holds its Source, and the identifiers in a
 * target's AssetHolder. The static DebugRefCount logs every database entry with its reference
 * count.
 */
using UnityEngine;
using NAssetsDatabase.Assets;
using NAssetsDatabase.Common;

namespace NAssetsDatabase.Tools
{
    public class DebugTools : MonoBehaviour
    {
        public GameObject GameObjectInstance;

        public string AssetIdentifier;

        public GameObject target;

        [ContextMenu("DebugGameObjectInstance")]
        public void DebugGameObjectInstsance()
        {
            Debug.Log("GameObject's Instance: " + GameObjectInstance.GetInstanceID());
        }

        [ContextMenu("FindAssetObjectTarget")]
        public void FindAssetObjectTarget()
        {
            NAsset asset;
            NAssetDependencyInjection.Resove<IAssetDatabase>().Datas.TryGetValue(AssetIdentifier, out asset);

            // A missing entry leaves asset null and is reported as released, while a present entry
            // may still have lost its Source.
            if (asset != null)
                Debug.Log(string.Format("Find Asset, it's object is null ? {0}", asset.Source == null));
            else
            {
                Debug.Log("Asset was released!");
            }
        }

        [ContextMenu("DebugCollectAssets")]
        public void DebugCollectAssets()
        {
            // The as cast yields null when AssetHolder is another implementation, and the method
            // then logs nothing.
            var holder = target.GetComponent<AssetRegistHolder>().AssetHolder as AssetHolder;
            
            if (holder == null)
            {
                return;
            }

            foreach (var asset in holder.Datas)
            {
                Debug.Log(asset.Value.Identifier);
            }
        }

        public static void DebugRefCount()
        {
            var datas = NAssetDependencyInjection.Resove<IAssetDatabase>().Datas;
            foreach (var assetItem in datas)
            {
                LogUtil.Info(assetItem.Value.Identifier + ", ref: " + assetItem.Value.RefCount + ", Source is null ? " + (assetItem.Value.Source == null));
            }
        }
    }
}
