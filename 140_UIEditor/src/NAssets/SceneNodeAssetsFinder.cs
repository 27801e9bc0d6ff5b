/*
 * Collects the identifiers of shared offline assets used by one control node and its descendants.
 * FindAssets first checks that the start object is a 3dp control. Travel then walks the hierarchy
 * depth first, and AddAssets reads each node's AssetRegistHolder and appends matching identifiers
 * to a single list without duplicates. Nested 3dp controls below the start node are left out,
 * together with their subtrees.
 */
using System.Collections.Generic;
using Autofac;
using NAssetsDatabase.Assets;
using NAssetsDatabase.Common;
using UICommon.Temporary;
using Common._3dpControl;
using Tomato.Extensions;
using Tomato.Cores;
using UnityEngine;

namespace UIEditor.NAssets
{
    [Autofac.Register(Singleton = true)]
    public class SceneNodeAssetsFinder : ISceneNodeAssetsFinder
    {
        public List<string> FindAssets(GameObject target)
        {
            var result = new List<string>();
            // A null target returns an empty list instead of throwing.
            if(target == null)
                return result;

            var control = target.GetComponent<IControl>();
            // An object with no IControl, or whose control is not marked Is3dpControl (Sketchpad
            // sets this flag in OnAwake), is refused with NotSupportedException.
            if (control == null || !control.Is3dpControl)
            {
                throw new System.NotSupportedException("查询节点必须是控件类型的SceneNode节点！");
            }

            Travel(target.transform, target.transform, ref result);

            return result;
        }

        void Travel(Transform root, Transform target, ref List<string> results)
        {
            var control = target.GetComponent<IControl>();
            if (control != null && control.Is3dpControl)
            {
                // Reaching any other 3dp control ends the walk on this branch, so that control's
                // own assets and its children are not collected.
                if (root != target)
                    return;
            }

            AddAssets(target, ref results);

            for (int i = 0; i < target.transform.childCount; i++)
            {
                Travel(root, target.transform.GetChild(i), ref results);
            }
        }

        void AddAssets(Transform go, ref List<string> results)
        {
            var holder = go.GetComponent<NAssetsDatabase.AssetRegistHolder>()?.AssetHolder;
            var assets = holder?.Assets;
            if (assets == null || assets.Count == 0) return;

            foreach (var asset in assets)
            {
                // Assets with a reference count of 0 or 1 are skipped; only assets referenced more
                // than once are reported.
                if(asset.RefCount <= 1)
                {
                    continue;
                }

                // Only offline assets with a non-empty identifier are reported, and each one adds
                // both its Identifier and its LinkIdentifier.
                if (!asset.IsOffline || string.IsNullOrEmpty(asset.Identifier))
                {
                    continue;
                }

                if (!results.Contains(asset.Identifier))
                    results.Add(asset.Identifier);

                if (!results.Contains(asset.LinkIdentifier))
                    results.Add(asset.LinkIdentifier);
            }
        }
    }
}
