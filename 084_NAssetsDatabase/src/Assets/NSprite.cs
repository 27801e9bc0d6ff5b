using NAssetsDatabase.Loader;
using UnityEngine;

namespace NAssetsDatabase.Assets
{
    /// <summary>
    /// Sprite 资源
    /// </summary>
    internal class NSprite : NAsset
    {
        public NSprite(string identifier, string absolutePath) : base(identifier, absolutePath)
        {}
        
        protected override void SetLoader()
        {
            Loader = GetLoader<SpriteLoader>();
        }

        /// <summary>
        /// Unloads the sprite when it came from an asset bundle, otherwise destroys it.
        /// </summary>
        protected override void ReleaseMemory()
        {
            // Nothing to free when the asset was never loaded or was already released.
            if (Source == null) return;
            
            var sprite = Source as Sprite;
            // A sprite from a bundle is unloaded; a runtime-built sprite is destroyed.
            if (IsAssetBundle) Resources.UnloadAsset(sprite); else Object.Destroy(sprite);
        }
    }
}
