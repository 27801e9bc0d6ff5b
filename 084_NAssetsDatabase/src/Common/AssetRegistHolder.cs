using System;
using UnityEngine;

namespace NAssetsDatabase.Common
{
    /// <summary>
    /// The path form of binding (052, 071, 145): Attach gives a control's NAssetsDatabase.AssetRegistHolder (added when
    /// missing), and Bind loads the asset named by an identifier as an asset picker reports it ("PACK" for a published
    /// file, "PACK/ASSET" for an asset in a bundle) for a bind target, calling back with it once loaded.
    /// </summary>
    public static class AssetRegistHolder
    {
        public static NAssetsDatabase.AssetRegistHolder Attach(GameObject target)
        {
            return target.GetComponent<NAssetsDatabase.AssetRegistHolder>() ?? target.AddComponent<NAssetsDatabase.AssetRegistHolder>();
        }

        public static void Bind<T>(this NAssetsDatabase.AssetRegistHolder holder, object bindTarget, string path, Action<T> success) where T : class
        {
            int slash = path.IndexOf('/');
            var description = slash < 0
                ? new AssetObject { PackIdentifier = path, Category = Category.Source }
                : new AssetObject { PackIdentifier = path.Substring(0, slash), Asset = path.Substring(slash + 1), Category = Category.AssetBundle };
            holder.Bind(bindTarget, description, success, null);
        }
    }
}
