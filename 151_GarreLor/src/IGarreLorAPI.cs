using UnityEngine;


namespace GarreLor
{
    /// <summary>
    /// The number in each name is the requested image size; None means no size.
    /// </summary>
    public enum ImageSize
    {
        None,
        Size80,
        Size120,
        Size160,
        Size240,
        Size320,
        Size480,
        Size640,
        Size960,
        Size1080,
        Size1200,
        // 154's logos ask for the biggest preview.
        BigSize = Size1200,
        // 045's thumbnail of a book.
        Small = Size120,
    }

    /// <summary>
    /// NONE (044's) asks for no particular level.
    /// </summary>
    public enum LODValue {
        LOD0,
        LOD1,
        LOD2,
        NONE,
        // 073's scene packer caches its scene files at the original (highest) level.
        Origin = LOD0,
        // 154's terrain textures start at the first level.
        LV_0 = LOD0
    };

    //返回文件类型
    enum FileType
    {
        Resource = 0,
        Logo = 1,
        Plugin = 2,
        UnKnow = 3
    };
}
