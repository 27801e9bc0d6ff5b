/*
 * Factory contract for resources: Write reports a string result by callback, and Read is marked
 * obsolete.
 */
using System;

namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// Factory for AssetResource.
    /// </summary>
    internal interface IAssetResourceFactory
    {
        void Write(string source, Action<string> handler);

        [Obsolete("已废弃")]
        void Read(string identifier, Action<IAssetResource> handler, string lanbetecCategory);
    }
}
