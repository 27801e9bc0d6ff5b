using NAssetsDatabase.NAssets;
using UnityEngine;

namespace NAssetsDatabase.Loader
{
    /// <summary>
    /// Simple variant of stragytine pattern for creation.
    /// </summary>
    internal interface ISpriteFactory
    {
        /// <summary>
        /// Builds a sprite with an explicit pivot and a border for nine-slice scaling.
        /// </summary>
        Sprite Create(Texture2D texture, Vector2 pviot, Vector4 border);
        
        /// <summary>
        /// Builds a sprite whose pivot and border come from the atlas.
        /// </summary>
        Sprite Create(Texture2D texture, IAssetAtlas atlas);
    }
}
