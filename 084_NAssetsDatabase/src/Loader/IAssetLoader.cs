/*
 * Contract for the loader NAsset drives: NAsset sets AssetDescription, subscribes OnFinish, then
 * calls Load with path, bundle flag and atlas.
 */
using System;
using NAssetsDatabase.NAssets;

namespace NAssetsDatabase.Loader
{
    public interface IAssetLoader
    {
        IAssetDescription AssetDescription { get; set; }
        
        /// <summary>
        /// Loader is active mode.
        /// </summary>
        bool IsLoading { get; }
        
        void Load(string path, bool isAb, IAssetAtlas atlas);

        event Action<object> OnFinish;
    }
}
