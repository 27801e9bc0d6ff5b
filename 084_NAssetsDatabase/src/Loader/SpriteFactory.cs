/*
 * Builds Unity sprites that cover a whole texture at 100 pixels per unit, with a tight mesh and no
 * extrusion. The atlas overload chooses pivot and border from an AssetAtlas, or uses the centre
 * with no border when the atlas is null.
 */
using System;
using System.IO;
using Autofac;
using NAssetsDatabase.NAssets;
using UnityEngine;

namespace NAssetsDatabase.Loader
{
    [Register(Singleton = true)]
    class SpriteFactory : ISpriteFactory
    {
        public Sprite Create(Texture2D texture, Vector2 pviot, Vector4 border)
        {
            Rect rect = new Rect(0f, 0f, texture.width, texture.height);
            // The rect is the full texture, for example 0,0 to 256x128 for a 256x128 texture.
            var sprite = Sprite.Create(texture, rect, pviot, 100f, 0, SpriteMeshType.Tight, border);

            return sprite;
        }

        public Sprite Create(Texture2D texture, IAssetAtlas atlas)
        {
            // A null atlas gives pivot (0.5, 0.5), the centre, and no nine-slice border.
            if (atlas == null) return Create(texture, new Vector2(0.5f, 0.5f), Vector4.zero);
            else
            {
                // Only AssetAtlas carries Pivot and Border; any other IAssetAtlas implementation
                // throws.
                if (!(atlas is AssetAtlas a))
                    throw new NotSupportedException("natlas");

                return Create(texture, a.Pivot, a.Border);
            }
        }
    }
}
