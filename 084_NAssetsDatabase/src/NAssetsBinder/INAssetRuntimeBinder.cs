/*
 * Binds an asset meta at runtime and reports a string result through the callback.
 */
using NAssetsDatabase.NAssets;
using System;

namespace NAssetsDatabase.NAssetsBinder
{
    public interface INAssetRuntimeBinder
    {
        void Bind(IAssetMeta meta, Action<string> handler);
    }
}
