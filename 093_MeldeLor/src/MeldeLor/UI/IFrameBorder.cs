using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// The frame a border is generated for: its rects, colour, border widths and image type.
    /// </summary>
    public interface IFrameBorder
    {
        FrameBorder.BorderImageTypeEnum BorderImageType { get; }
        Vector4 BorderSize { get; }
        Rect PixelAdjustedRect { get; }
        Rect PixelRect { get; }
        Color color { get; }
        float pixelsPerUnit { get; }
    }

    /// <summary>
    /// The sprite a frame border is cut from.
    /// </summary>
    public interface IFrameBorderSprite
    {
        bool SpriteHasBorder { get; }
        Vector4 SpriteBorder { get; }
        Rect SpriteRect { get; }
        Vector4 SpriteInnerUv { get; }
        Vector4 SpriteOuterUv { get; }
        Vector4 SpritePadding { get; }
    }
}
