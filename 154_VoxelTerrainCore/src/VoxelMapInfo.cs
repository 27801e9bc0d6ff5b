/*
 * Protobuf contract for a voxel map's size, blocks per chunk axis, block size, initial heights and
 * two more ints, m_Orientation and m_ViewLength, as members 1 to 7.
 */
using UnityEngine;

using ProtoBuf;

namespace VoxelTerrainCore
{
    [ProtoContract]
    public class VoxelMapInfo
    {
        [ProtoMember(1)]
        public Vector3i mapSize;
        [ProtoMember(2)]
        // 每个chunk里面的block数
        public int blockNumPerAxisInAChunk;
        // 每个block的尺寸
        [ProtoMember(3)]
        public float blockSize;
        // 地图初始高度
        [ProtoMember(4)]
        public int initHeight;
        // 初始化中心高度
        [ProtoMember(5)]
        public int initHeightCenter;
        [ProtoMember(6)]
        public int m_Orientation;
        [ProtoMember(7)]
        public int m_ViewLength;
    }
}
