/*
 * Protobuf contracts for voxel terrain data: a list of chunk positions, and per-chunk mesh data
 * with vertices and normals as flat float lists, triangle indices, texture indices and blend
 * factor arrays. InitMeshDataInfoDetail is not a contract; it only pairs a mesh data object with
 * an int position and a LOD flag at runtime.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

namespace VoxelTerrainCore
{
    [ProtoContract]
    public class ChunksInfoForPlayMode
    {
        [ProtoMember(1)]
        public List<Vector3i> chunkPosList;
    }

    [ProtoContract]
    public class BlendFactorInfo
    {
        [ProtoMember(1)]
        public float[] blendFactor;
    }

    [ProtoContract]
    public class MeshDataInfoDetail
    {
        [ProtoMember(1)]
        public Vector3i vect3iPosition;

        [ProtoMember(2)]
        public List<float> meshVertices = new List<float>();

        [ProtoMember(3)]
        public List<int> meshTrianges = new List<int>();

        [ProtoMember(4)]
        public List<float> meshNormals = new List<float>();

        [ProtoMember(5)]
        public int needMatNumber = 0;

        [ProtoMember(6)]
        public List<int> lstTextureIndex = new List<int>();

        [ProtoMember(7)]
        public List<BlendFactorInfo> lstBlendFactors = new List<BlendFactorInfo>();
    }

    class InitMeshDataInfoDetail
    {
        internal CMeshData meshData = null;
        public int initMeshPositon = 0;

        public bool isLodData = false;
    }
}
