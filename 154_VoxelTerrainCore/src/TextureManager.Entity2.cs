using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// 地表导入时的数据定义
    /// </summary>
    public class TextureDataBase
    {
        /// <summary>
        /// The type field tells which subclass an instance is; the save code casts on this value,
        /// so it must agree with the real class.
        /// </summary>
        public TextureDataType nType; // Common?or Blend, Repeat
        public string strJsonGuid; // json文件的guid,
        public string strName; // json文件主名, 不包含后缀名.
        /// <summary>
        /// Texture ids are uint and separate from the string GuidID of the stylised terrain editor.
        /// </summary>
        public uint uID; // TextureId为uint类型的, 注意和风格化地编的"GuidID"区分开!
        public Vector2 tilling;
        public Vector2 offset;
        public float rotation;
    }

    /// <summary>
    /// 地表导入时的数据定义(普通地表)
    /// </summary>
    public class TextureDataCommon : TextureDataBase
    {
        public string strDiffuseGuid; // Diffuse 贴图guid
        public string strSpecularGuid; // Specular 贴图guid，目前没有用
        public string strNormalGuid; // Normal 贴图guid，目前没有用
    }

    /// <summary>
    /// 地表导入时的数据定义(融合地表)，
    /// 融合地表下镶嵌的不能是融合地表，因此dataSurface,dataSideface不能是融合地表，只能是通用地表或Repeat地表
    /// </summary>
    public class TextureDataBlend : TextureDataBase
    {
        /// <summary>
        /// 地表默认就是XZ水平方向的，不用继续细分法线、切线、副法线子贴图
        /// </summary>
        public TextureDataBase dataSurface;

        /// <summary>
        /// 假设是Z方向的面，则使用(z,x)坐标，这里就叫Sideface吧...
        /// </summary>
        public TextureDataBase dataSideface;
    }

    /// <summary>
    /// A texture that points at another texture as its base; the loader remaps uBaseID through the
    /// config id table.
    /// </summary>
    public class TextureDataRepeat : TextureDataBase
    {
        public TextureDataBase baseTexture;
    }
}
