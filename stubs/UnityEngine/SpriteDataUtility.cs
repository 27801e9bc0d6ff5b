// Part of the Unity engine stand-in: UnityEngine.Sprites.DataUtility, the UVs and sizes of a sprite in its texture
// (the stand-in packs nothing, so a sprite's rect is its texture rect and it has no padding).
namespace UnityEngine.Sprites
{
    public sealed partial class DataUtility
    {
        /// <summary>The sprite's rect in texture UV space (xMin, yMin, xMax, yMax).</summary>
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            var t = sprite.texture;
            if (t == null || t.width == 0 || t.height == 0) return new Vector4(0, 0, 1, 1);
            Rect r = sprite.textureRect;
            return new Vector4(r.xMin / t.width, r.yMin / t.height, r.xMax / t.width, r.yMax / t.height);
        }
        /// <summary>The rect inside the sprite's border in texture UV space.</summary>
        public static Vector4 GetInnerUV(Sprite sprite)
        {
            var t = sprite.texture;
            if (t == null || t.width == 0 || t.height == 0) return new Vector4(0, 0, 1, 1);
            Rect r = sprite.textureRect;
            Vector4 b = sprite.border;
            return new Vector4((r.xMin + b.x) / t.width, (r.yMin + b.y) / t.height, (r.xMax - b.z) / t.width, (r.yMax - b.w) / t.height);
        }
        public static Vector4 GetPadding(Sprite sprite) { return Vector4.zero; }
        /// <summary>The smallest size the sliced sprite can take: its borders.</summary>
        public static Vector2 GetMinSize(Sprite sprite) { Vector4 b = sprite.border; return new Vector2(b.x + b.z, b.y + b.w); }
    }
}
