/*
 * Defines the shared vocabulary for placing an image on a projection surface. It has enums for
 * device kind, image layout, projection shape and load progress. It has an interface through which
 * a surface gets its transform and its texture, either as one image or as Y and U planes. It has a
 * struct that pairs a layout with a projection type.
 */
using UnityEngine;

public enum DEVICE_TYPE
{
    NORMAL_SIMGLE_SCREEN,
    VR_STAND_SCREEN
}

public enum IMG_LAYOUT_FORMAT
{
    /// <summary>
    /// Numbering starts at 1, so a zero value such as default(IMG_LAYOUT_FORMAT) matches no named
    /// layout.
    /// </summary>
    NORMAL = 1,
    DUAL_LR = 2,
    DUAL_TB = 3
}

/// <summary>
/// 投影类型|形状
/// </summary>
public enum PROJECT_TYPE
{
    /// <summary>
    /// This enum also starts at 1, and each _DUAL member directly follows its single-image shape.
    /// </summary>
    SPHERE_360 = 1,
    SPHERE_360_DUAL = 2,
    SPHERE_180 = 3,
    SPHERE_180_DUAL = 4,
    CUBE = 5,
    CUBE_DUAL = 6,
    CYLINDER_360 = 7,
    CYLINDER_360_DUAL = 8,
    CYLINDER_180 = 9,
    CYLINDER_180_DUAL = 10,
    PLANE = 11,
    PLANE_DUAL = 12,
    LiGuang_360 = 13,
    LiGuang_360_Dual = 14,
    PLANE_UI = 15
}

public enum LoadState
{
    LOAD_NONE,
    LOADING,
    LOAD_FINISH,
    LOAD_ERROR
}

public interface ILProjectee
{
    void SetProjectee(IMG_LAYOUT_FORMAT lformat, PROJECT_TYPE ptype, Texture2D tex);
    void SetPosition(Vector3 pos);
    void SetRotation(Vector3 rot);
    void SetScale(Vector3 scale);

    /// <summary>
    /// 刷新2D图片
    /// </summary>
    /// <param name="tex"></param>
    void UpdateTex(Texture2D tex);
    /// <summary>
    /// 刷新yuv纹理
    /// </summary>
    /// <param name="yTex"></param>
    /// <param name="uTex"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    void UpdateTex(Texture2D yTex, Texture2D uTex, int width, int height);
    string GetTextureName();
}

namespace OBMENEX
{
    public struct ProjecteeType
    {
        public IMG_LAYOUT_FORMAT lformat;
        public PROJECT_TYPE projecttype;
    }
}
