/*
 * Protobuf record for one block: its texture-pack index, isovalue and per-texture blend factors.
 * SerialiableMap cuts the blend factors to four bytes for data in the old layout.
 */
using UnityEngine;
using ProtoBuf;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor = false)]
    class SerialiableBlockData
    {
        [ProtoMember(1)]
        public byte BlockIndex;//这个方块对应的贴图包中的序列

        [ProtoMember(2)]
        public float Isovalue;//等值  顶点高度

        [ProtoMember(3)]
        public byte[] BlendFactors;// 混合因子  存对应贴图的alpha
    }
}
