/*
 * Protobuf record of the map's dimensions: integer map size and blocks per chunk, and float block
 * size, each stored as separate X, Y and Z values.
 */
using UnityEngine;
using ProtoBuf;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor = false)]
    partial class SerialiableMapInfo
    {
        [ProtoMember(1)]
        public int MapSizeX;
        [ProtoMember(2)]
        public int MapSizeY;
        [ProtoMember(3)]
        public int MapSizeZ;

        [ProtoMember(4)]
        public float BlockSizeX;
        [ProtoMember(5)]
        public float BlockSizeY;
        [ProtoMember(6)]
        public float BlockSizeZ;

        [ProtoMember(7)]
        public int BlockXNumPerChunk;
        [ProtoMember(8)]
        public int BlockYNumPerChunk;
        [ProtoMember(9)]
        public int BlockZNumPerChunk;
    };
}
