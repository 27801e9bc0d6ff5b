/*
 * Protobuf record of simple water settings: the base, ref and spe colors as RGBA floats, a
 * four-float speLightDir, transparency and height. Tags 1 to 18 fix the wire layout.
 */
using ProtoBuf;
using UnityEngine;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor = false)]
    class SerialiableSimpleWater
    {
        [ProtoMember(1)]
        public float baseColR;
        [ProtoMember(2)]
        public float baseColG;
        [ProtoMember(3)]
        public float baseColB;
        [ProtoMember(4)]
        public float baseColA;

        [ProtoMember(5)]
        public float refColR;
        [ProtoMember(6)]
        public float refColG;
        [ProtoMember(7)]
        public float refColB;
        [ProtoMember(8)]
        public float refColA;

        [ProtoMember(9)]
        public float speColR;
        [ProtoMember(10)]
        public float speColG;
        [ProtoMember(11)]
        public float speColB;
        [ProtoMember(12)]
        public float speColA;

        /// <summary>
        /// speLightDir keeps four components, W included. Like every field here, it stays 0 when
        /// absent from the data, because the class sets no defaults.
        /// </summary>
        [ProtoMember(13)]
        public float speLightDirX;
        [ProtoMember(14)]
        public float speLightDirY;
        [ProtoMember(15)]
        public float speLightDirZ;
        [ProtoMember(16)]
        public float speLightDirW;

        [ProtoMember(17)]
        public float transparency;

        [ProtoMember(18)]
        public float height;


    }
}
