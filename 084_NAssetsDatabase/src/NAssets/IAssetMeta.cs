using System;
using NAssetsDatabase.Loader;

namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// QUANONEX meta || Html
    /// </summary>
    public interface IAssetMeta
    {
        string Version { get; set; }
        
        string Identifier { get; set; }

        // Relative Path from CDN 
        string Path { get; set; }

        /// <summary>
        /// Path relative to the local cache, unlike Path.
        /// </summary>
        string RelactivePath { get; set; }

        string AbsolutePath { get; set; }

        AssetResource Asset { get; set; }
    }
}
