using System;
using System.Linq;
using Autofac;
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

        /// <summary>The path form for a sprite (145 binds its images without naming the type).</summary>
        public static void Bind(this NAssetsDatabase.AssetRegistHolder holder, object bindTarget, string path, Action<Sprite> success)
        {
            holder.Bind<Sprite>(bindTarget, path, success);
        }

        /// <summary>The path form with the file's NDR category named ("SOURCE_FILE": a published file's source, as 145's video).</summary>
        public static void Bind<T>(this NAssetsDatabase.AssetRegistHolder holder, object bindTarget, string path, Action<T> success, string category) where T : class
        {
            var categories = DependencyInjection.Container.Resolve<IAssetCategory>();
            var named = categories.Categories.Where(c => !string.IsNullOrEmpty(category) && categories.ToNdrCategory(c) == category).ToList();
            if (named.Count == 0)
            {
                holder.Bind(bindTarget, path, success);
                return;
            }
            holder.Bind(bindTarget, new AssetObject { PackIdentifier = path, Category = named[0] }, success, null);
        }
    }
}
