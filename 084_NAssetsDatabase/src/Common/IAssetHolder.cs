/*
 * Contract for a container that binds assets to targets by description, reports success as a T or
 * failure through a callback, exposes its assets, collects them, and carries a settable destroyed
 * flag.
 */
using System;
using System.Collections.Generic;
using NAssetsDatabase.Assets;
using NAssetsDatabase.Loader;

namespace NAssetsDatabase.Common
{
    /// <summary>
    /// Container for asset.
    /// </summary>
    public interface IAssetHolder
    {
        bool IsDestroied { get; set; }
        
        void Bind<T>(object bindTarget, IAssetDescription description, Action<T> succc, Action error) where T : class;

        void UnBind(object bindTarget, IAssetDescription description);
        
        List<NAsset> Assets { get; }

        void Collect();

    }
}
