/*
 * Plain protobuf contracts for saved lights: name, position, three rotation floats, an RGBA color
 * as four floats, range and intensity. SpotLightInfo uses the same member numbers 1 to 13 as
 * PointLightInfo and adds SpotAngle as member 14, so the shared fields line up in the bytes.
 * LightInfo keeps the two kinds in separate lists. No member is marked required, so zero values
 * are left out of the bytes and read back as zero.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

namespace VoxelTerrainCore
{
    [ProtoContract]
    public class PointLightInfo
    {
        [ProtoMember(1)]
        public string name;

        [ProtoMember(2)]
        public float posX;
        [ProtoMember(3)]
        public float posY;
        [ProtoMember(4)]
        public float posZ;

        [ProtoMember(5)]
        public float rotateX;
        [ProtoMember(6)]
        public float rotateY;
        [ProtoMember(7)]
        public float rotateZ;

        [ProtoMember(8)]
        public float colorR;
        [ProtoMember(9)]
        public float colorG;
        [ProtoMember(10)]
        public float colorB;
        [ProtoMember(11)]
        public float colorA;

        [ProtoMember(12)]
        public float range;
        [ProtoMember(13)]
        public float intensity;
    }

    [ProtoContract]
    public class SpotLightInfo
    {
        [ProtoMember(1)]
        public string name;

        [ProtoMember(2)]
        public float posX;
        [ProtoMember(3)]
        public float posY;
        [ProtoMember(4)]
        public float posZ;

        [ProtoMember(5)]
        public float rotateX;
        [ProtoMember(6)]
        public float rotateY;
        [ProtoMember(7)]
        public float rotateZ;

        [ProtoMember(8)]
        public float colorR;
        [ProtoMember(9)]
        public float colorG;
        [ProtoMember(10)]
        public float colorB;
        [ProtoMember(11)]
        public float colorA;

        [ProtoMember(12)]
        public float range;
        [ProtoMember(13)]
        public float intensity;

        [ProtoMember(14)]
        public float SpotAngle;
    }

    [ProtoContract]
    public class LightInfo
    {
        [ProtoMember(1)]
        public List<PointLightInfo> pointLightList;
        [ProtoMember(2)]
        public List<SpotLightInfo> spotLightList;
    }
}
