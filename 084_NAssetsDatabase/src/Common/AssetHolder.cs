/*
 * Tracks which NAsset each bind target (any object used as a key) holds, and maintains reference
 * counts on the shared AssetDatabase. BindInternal hands the asset's Source to a caller-supplied
 * binder and routes failures to OnError. Remove and Collect decrement RefCount and ask the
 * database to destroy an asset once the count is at or below one. OnError unloads the failing
 * description when possible, then notifies the per-call error callback and then the static global
 * handler, in that order.
 */
using System;
using System.Collections.Generic;
using NAssetsDatabase.Assets;

namespace NAssetsDatabase.Common
{
    public partial class AssetHolder : IAssetHolder
    {
        /// <summary>
        /// One asset per bind target; rebinding a target is left to the partial parts of this class
        /// that add entries.
        /// </summary>
        protected readonly Dictionary<object, NAsset> Dict = new Dictionary<object, NAsset>();

        protected readonly IAssetDatabase Database;

        public Dictionary<object, NAsset> Datas => Dict;

        /// <summary>
        /// Static and therefore process-wide: every AssetHolder reports bind errors to this single
        /// handler after its local error callback.
        /// </summary>
        public static Action<IAssetDescription, Exception> OnBindAssetErrorGlobalHandler;

        public AssetHolder() : this(NAssetDependencyInjection.Resove<IAssetDatabase>())
        {
        }

        public AssetHolder(IAssetDatabase database)
        {
            Database = database;
        }

        public bool IsDestroied
        {
            get;
            set;
        }

        /// <summary>
        /// bindFunc parama 1 is identifier, param 2 is object
        /// </summary>
        protected void BindInternal<T>(object bindTarget, NAsset asset, Action<string, T> bindFunc, Action error) where T : class
        {
            // The binder receives the identifier and Source cast with as, so it gets null when
            // Source is not a T.
            try
            {
                bindFunc?.Invoke(asset.Identifier, asset.Source as T);
            }
            catch (Exception e)
            {
                // The binding is removed and reported only while RefCount is above one; otherwise
                // the exception is swallowed and the binding is kept.
                if (asset.RefCount > 1)
                {
                    Remove(bindTarget, asset.Identifier);

                    OnError(asset.Description, e, error);
                }
            }
        }

        protected void OnError(IAssetDescription description, Exception e, Action error)
        {
            if (description != null)
            {
                try
                {
                    // Any exception from the component lookup or Unload is swallowed, so error
                    // reporting below always runs.
                    NAssetsDatabase.AssetRegistHolder arh = description.Target?.GetComponent<NAssetsDatabase.AssetRegistHolder>();

                    if (arh != null && !arh.IsDestroied)
                    {
                        AssetObject ab = description as AssetObject;
                        ab?.Unload();
                    }
                }
                catch (Exception) { }
            }

            error?.Invoke();

            OnBindAssetErrorGlobalHandler?.Invoke(description, e);
        }

        /// <summary>
        /// Returns a new list on each access, so callers can enumerate it while bindings change.
        /// </summary>
        public List<NAsset> Assets => new List<NAsset>(Dict.Values);

        #region Protected Methods

        public NAsset GetBindTargetAsset(object bindTarget)
        {
            NAsset asset = null;
            Dict.TryGetValue(bindTarget, out asset);
            return asset;
        }

        protected void ReleaseTargetRefAsset(ref NAsset asset)
        {
            if (asset == null)
                return;

            // Decrement first, then test: a count of 3 drops to 2 and the asset stays; a count of
            // 2 drops to 1 and the asset is destroyed.
            --asset.RefCount;
            if (asset.RefCount <= 1)
            {
                Database.DestroyAsset(asset);
            }
        }

        #endregion

        public void Collect()
        {
            List<NAsset> removes = new List<NAsset>();
            List<object> objs = new List<object>();

            // Destroys and removals are queued, because changing Dict or the database cache while
            // enumerating Dict would invalidate the enumerator.
            using (var ns = Dict.GetEnumerator())
            {
                while (ns.MoveNext())
                {
                    var pair = ns.Current;
                    pair.Value.RemoveTargetBindHandler(pair.Key);
                    objs.Add(pair.Key);
                    if (--pair.Value.RefCount <= 1)
                    {
                        removes.Add(pair.Value);
                    }
                }
            }

            // Each queued asset is destroyed, and afterwards all bind targets are dropped, leaving
            // Dict empty.
            foreach (var it in removes)
                Database.DestroyAsset(it);

            foreach (var ni in objs)
                Dict.Remove(ni);
        }

        public void Remove(object bindTarget, string identifier)
        {
            // An unbound target is a no-op; the identifier argument is not consulted.
            if (Dict.ContainsKey(bindTarget))
            {
                NAsset assetFind = Dict[bindTarget];
                ReleaseTargetRefAsset(ref assetFind);

                Dict.Remove(bindTarget);
            }
        }
    }
}
