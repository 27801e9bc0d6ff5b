using System;
using System.IO;
using NAssetsDatabase.Assets;

namespace NAssetsDatabase.Common
{
    /// <summary>
    /// The binding part of AssetHolder: a bind target takes the database's asset for the description (one reference
    /// more on it), gets its source once loaded, and gives up its earlier asset.
    /// </summary>
    public partial class AssetHolder
    {
        public void Bind<T>(object bindTarget, IAssetDescription description, Action<T> succc, Action error) where T : class
        {
            Database.GetAsset<T>(description, asset =>
            {
                if (IsDestroied) return;
                if (asset == null)
                {
                    OnError(description, new FileNotFoundException("NDR resource not found: " + description.Identifier), error);
                    return;
                }

                var bound = GetBindTargetAsset(bindTarget);
                if (bound != asset)
                {
                    if (bound != null) Drop(bindTarget, bound);
                    Dict[bindTarget] = asset;
                    asset.RefCount++;
                }

                if (asset.Source != null)
                {
                    BindInternal<T>(bindTarget, asset, (identifier, source) => succc?.Invoke(source), error);
                    return;
                }

                try
                {
                    asset.GetAsset(bindTarget, source =>
                    {
                        if (IsDestroied || GetBindTargetAsset(bindTarget) != asset) return;
                        if (source == null)
                        {
                            Drop(bindTarget, asset);
                            OnError(description, new InvalidDataException("Asset not loaded: " + asset.AbsolutePath), error);
                            return;
                        }
                        BindInternal<T>(bindTarget, asset, (identifier, loaded) => succc?.Invoke(loaded), error);
                    });
                }
                catch (Exception e)
                {
                    Drop(bindTarget, asset);
                    OnError(description, e, error);
                }
            });
        }

        public void UnBind(object bindTarget, IAssetDescription description)
        {
            var asset = GetBindTargetAsset(bindTarget);
            if (asset != null) Drop(bindTarget, asset);
        }

        /// <summary>
        /// Ends a binding: its pending load handler and entry go first, so the asset's destruction (at the last reference)
        /// calls back nothing of it.
        /// </summary>
        private void Drop(object bindTarget, NAsset asset)
        {
            asset.RemoveTargetBindHandler(bindTarget);
            Dict.Remove(bindTarget);
            ReleaseTargetRefAsset(ref asset);
        }
    }
}
