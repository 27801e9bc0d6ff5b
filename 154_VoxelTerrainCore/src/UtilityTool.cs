/*
 * Declares shared enums, plain data structs and service interfaces for the voxel terrain code,
 * covering LOD levels, replication node kinds, brush and light settings, texture records
 * serialized with protobuf-net, decoration placement settings, and contracts for loading resources
 * and wrapping dynamic objects. The structs hold public fields only and have no behaviour. The
 * ProtoContract structs fix the serialized layout of texture data through their tag numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// Each value is a distinct power of two, so several levels can be OR-ed into one int mask and
    /// tested with AND even without a Flags attribute; for example Lod0 | Lod2 gives 5.
    /// </summary>
    public enum LodType
    {
        Lod0 = 1,
        Lod1 = 2,
        Lod2 = 4,
        Lod3 = 8,
        Lod4 = 16
    }

    public enum RepNodeCode
    {
        None = 0, //无协议需求
        RC = 1, //仅请求
        AC = 2, //仅应答
    }

    public enum RepNodeType
    {
        All = 0,
        Texture = 1,
        Decoration = 2,
        DistanceView = 3,
        Reference = 4,
        TerrainMapFile = 5,
        TerrainMapConfig = 6,
        Scene = 7,
    }

    public enum BrushShape
    {
        Sphere = 0,
        Cube = 1,
        ShapeAxisCylinder = 2
    }

    /// <summary>
    /// Inside the VoxelTerrainCore namespace an unqualified LightType names this enum, not
    /// UnityEngine.LightType, because the enclosing namespace wins over the using directive; code
    /// needing Unity's type must qualify it.
    /// </summary>
    public enum LightType
    {
        None = 0,
        Line = 1,
        Point = 2,
        Spot = 3
    }

    public enum RuntimeMode
    {
        Edit = 0,
        Play = 1,
    }

    public enum ConvertType
    {
        Voronoi = 0,
        Noise = 1,
        Terrace = 2,
        Erosion = 3
    }

    public enum TextureDataType
    {
        None = 0,
        Common = 1,
        Blend = 2,
        Repeat = 3
    }

    public enum BlendType
    {
        flat = 0,
        closest = 1,
        secondClosest = 2,
        cellular = 3,
        organic = 4
    }

    public enum PlaceDirection
    {
        ParallelToAxisY = 0,
        ParallelToHitNormal = 1,
    }

    internal enum SerializType
    {
        All = 0,
        EditMode = 1,
        PlayMode = 2,
    }
    /// <summary>
    /// Reference members such as the fill list and the skybox material are shared, not duplicated,
    /// when this struct is copied.
    /// </summary>
    public struct TerraSetInfo
    {
        public Color AmbientColor;
        public Color DirectionalLightColor;
        public Vector3 LightDir;
        public Vector3 TerraSize;
        public uint uTerraTextureID;
        public Material TerraSkybox;
        public List<FillAreaInfo> m_lFillAreaList;
        public TerrainType terrainType;
    }
    public struct SimpleRepeatTextureData
    {
        public uint textureId;
        public uint baseTextureId;
        public Vector2 tilling;
        public Vector2 offset;
        public float rotation;
    }

    public struct SimpleWaterColorParam
    {
        public Color baseColor;
        public Color reflectionColor;
        public Color specularColor;
        public Vector4 specularLightDirection;
        public float transparency;
    }

    public struct SimpleWaterPhisicsParam
    {
        public float reflectivity;
        public float height;
    }

    public struct BoundLodType
    {
        public LodType UpLodType;
        public LodType DownLodType;
        public LodType leftLodType;
        public LodType RightLodType;
    }

    /// <summary>
    /// Copying a BlockData copies only the reference to blendColorList, so both copies read and
    /// write the same array.
    /// </summary>
    public struct BlockData
    {
        public float isoValue;
		public byte[] blendColorList;
        public int nTextureIndex;
    }

    public struct TextureLockInfo
    {
        public int id;
        public float maxHeight;
        public float minHeight;
    }

    public struct ConnectedAreaData
    {
        public List<Vector3i> _blocks;
    }

    public struct RandomDecorationPlaceInfo
    {
        public List<string> m_lGuid;
        public int density;
        public bool isRandomRotate;
        public bool isRandomScale;
        public PlaceDirection dir;
        public string m_mainMaterialGuid;
        public float scaleMin, scaleMax, rotateMin, rotateMax;
    }

    /// <summary>
    /// The ProtoMember numbers, not field names or order, identify each field in serialized data,
    /// so renumbering or reusing a tag changes how stored data is read. Fields with IsRequired =
    /// true are written even when they hold their default value.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public struct RepeatTextureData
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public string strName;                  //贴图资源的名称
        /// <summary>
        /// Optional on the wire and marked obsolete in favour of uID, so records with or without
        /// this GUID both deserialize.
        /// </summary>
        [ProtoBuf.ProtoMember(2, IsRequired = false)]
        [Obsolete("历史遗留接口，仅用于兼容老版地形文件。建议使用uID")]
        public string strJsonGuid;             //贴图资源的唯一GUID

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public uint uBaseID;                   //贴图所属基础材质球
        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public int nTextureIndex;               //贴图配置中的序号

        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public uint uID;                        //贴图哈希值

        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        public float tillingX;
        [ProtoBuf.ProtoMember(7, IsRequired = true)]
        public float tillingY;

        [ProtoBuf.ProtoMember(8, IsRequired = true)]
        public float offsetX;
        [ProtoBuf.ProtoMember(9, IsRequired = true)]
        public float offsetY;

        [ProtoBuf.ProtoMember(10, IsRequired = true)]
        public float rotation;
    }

    /// <summary>
    /// Used inside BlendTextureData once for the surface and once for the side faces, each with its
    /// own index and hash.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public struct BlendTextureSubData
    {
        [Obsolete("历史遗留接口，仅用于兼容老版地形文件。建议使用uID")]
        [ProtoBuf.ProtoMember(1, IsRequired = false)]
        public string strJsonGuid;              //贴图资源的唯一GUID

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public int nTextureIndex;               //贴图配置中的序号

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public uint uID;                        //贴图哈希值
    }

    /// <summary>
    /// Tags here start at 2, and the two sub-records are serialized as embedded messages under tags
    /// 4 and 5.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public struct BlendTextureData
    {
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string strName;                  //贴图资源的名称
        [ProtoBuf.ProtoMember(3, IsRequired = false)]
        [Obsolete("历史遗留接口，仅用于兼容老版地形文件。建议使用uID")]
        public string strJsonGuid;             //贴图资源的唯一GUID

        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public BlendTextureSubData dataSurface;
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public BlendTextureSubData dataSideface;

        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        public uint uID;                        //贴图哈希值
}

    public struct FillAreaInfo
    {
        public int nPercent;
        public int nEndPercent;                  //进深占整体百分比
        public uint uTexId;                      //贴图hash
    }

    /// <summary>
    /// Within VoxelTerrainCore an unqualified Tuple&lt;,,&gt; resolves to this mutable struct
    /// rather than System.Tuple, because the enclosing namespace takes precedence over using
    /// System.
    /// </summary>
    public struct Tuple<T1, T2, T3>
    {
        public T1 First;
        public T2 Second;
        public T3 Third;
    };

    /// <summary>
    /// Values are implicit from 0, so inserting or reordering a member shifts the value of every
    /// later one.
    /// </summary>
    public enum TerrainLayer
    {
        VoxelTerrain_Map = 0,
        VoxelTerrain_Water,
        VoxelTerrain_Light,
        VoxelTerrain_Face,
        VoxelTerrain_Point,
        VoxelTerrain_Decoration,
        VoxelTerrain_EditObj,
        VoxelTerrain_LockFace,
        VoxelTerrain_EditMountain
    };

    public enum DecorateAction
    {
        Place = 0,
        Rotate = 1,
        MovePos = 2,
        Scale = 3,
        Clear = 4,
        Clone = 5,
        Replace = 6,
    };

    /// <summary>
    /// None is 0, so an unassigned GeneratorType field or default(GeneratorType) reads as None.
    /// </summary>
    public enum GeneratorType
    {
        None = 0,
        Voronoi = 1,
        Curve = 2,
        Noise = 3,
        Terrace = 4,
        Erosion = 5,
        Blend = 6,
        Shore = 7,
        CoherentNoise = 8
    };

    public enum TerrainType
    {
        Voxel_Terrain = 0,
        HeightMap_Terrain = 1,
    }

    public interface IResLoader
    {
        Shader FindShader(string shaderName);
        GameObject LoadPrefab(string prefabName);
        Texture LoadTexture(string name);
        Material LoadMaterial(string name);
        Mesh LoadMesh(string name);
        void Destroy();
    }

    /// <summary>
    /// Both the Create parameter and the GetInnerObject result are typed object, so caller and
    /// implementer must agree on the concrete type and cast to it.
    /// </summary>
    public interface IDynamicObject
    {
        void Create(object param);
        bool IsValidate();
        void Release();
        object GetInnerObject();
    }
}
