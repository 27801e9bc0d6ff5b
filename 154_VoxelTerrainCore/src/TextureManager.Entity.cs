using System.Collections.Generic;
using Serializable = System.SerializableAttribute;
using UnityEngine;

namespace VoxelTerrainCore
{
    public class TextureInfo
    {
        public string name;
        public Texture diffuse;
        public Texture specular;
        public Texture normal;
        public uint uTextureID;
        public uint uBaseTextureID;

        /// <summary>
        /// Index into the shader's texture array named Texture_Data; -1 means no slot has been
        /// given yet.
        /// </summary>
        public int nTextureIndex = -1; // 用于在disk中shader的TextureArray（named Texture_Data）中寻址

        public bool bLoadSuccess;
        public float tillingX;
        public float tillingY;
        public float offsetX = 0f;
        public float offsetY = 0f;
        public float rotation = 0f;
    }

    /// <summary>
    /// 地形材质配置
    /// </summary>
    [Serializable]
    public class MatInfo
    {
        /// <summary>
        /// 是否开启融合
        /// </summary>
        public bool blend;

        /// <summary>
        /// 打开自动关联关系
        /// </summary>
        public bool changeRenderQueue = true;

        /// <summary>
        /// 自动关联关系-接收阴影
        /// </summary>
        public bool recieveShadow = true;

        /// <summary>
        /// 自动关联关系-产生阴影
        /// </summary>
        public bool castShadow = true;

        /// <summary>
        /// 基础层模板
        /// </summary>
        public Material baseLayerTemplate;

        /// <summary>
        /// 融合层模板
        /// </summary>
        public Material addLayerTemplate;

        /// <summary>
        /// 远景Mesh模板
        /// </summary>
        public Material farMeshTemplate;

        /// <summary>
        /// 裙边Mesh模板
        /// </summary>
        public Material HeightMapTemlate;

        /// <summary>
        /// 基础层贴图变量名
        /// </summary>
        public string[] textureSlots;

        /// <summary>
        /// NormalMap变量名
        /// </summary>
        public string[] normalSlots;

        /// <summary>
        /// 基础层贴图平铺、偏移
        /// </summary>
        public string[] tillingOffsets;

        /// <summary>
        /// 基础层贴图旋转值
        /// </summary>
        public string[] rotations;

        /// <summary>
        /// 地表材质信息
        /// </summary>
        [HideInInspector] public List<TextureInfo> texInfoList = new List<TextureInfo>();

        /// <summary>
        /// Chunk使用了的材质
        /// </summary>
        [HideInInspector] public List<string> usedTexInfoList = new List<string>();

        /// <summary>
        /// 材质的下一个纹理索引
        /// </summary>
        [HideInInspector] public int NextTextureIndex = 0;

        /// <summary>
        /// 下一次可用的渲染队列
        /// </summary>
        [HideInInspector] public int NextRenderQueue = 2000;

        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {
            // usedTexInfoList is not cleared here, so the list of textures used by chunks outlives
            // a reset of the texture slots.
            texInfoList.Clear();
            NextTextureIndex = 0;
            // 2000 is the starting render queue, the same value the field starts with.
            NextRenderQueue = 2000;
        }
    }
}
