/*
 * Describes a resource by its identification, three forms of path and an atlas, each settable by
 * callers.
 */
using UnityEngine;

namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// Interface for asset resource manager.
    /// </summary>
    public interface IAssetResource
    {
        string Identification { get; set; }
        
        string Path { get; set; }
        
        string RelactivePath { get; set; }
        
        string AbsolutePath { get; set; }

        AssetAtlas Atlas { get; set; }
    }
}
