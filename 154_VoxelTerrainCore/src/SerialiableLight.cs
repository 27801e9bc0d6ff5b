/*
 * Protobuf records for saved lights. Point and spot lights share SerialiableLightCommonData, which
 * holds name, position, euler rotation, RGBA color, range and intensity as separate floats. Spot
 * lights add their angle. SerialiableLight keeps one list for each kind.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor = false)]
    class SerialiablePointLight
    {
        /// <summary>
        /// Stays null after reading when the data has no tag 1 for this light.
        /// </summary>
        [ProtoMember(1)]
        public SerialiableLightCommonData commonData;
    }

    [ProtoContract(SkipConstructor = false)]
    class SerialiableSpotLight
    {
        [ProtoMember(1)]
        public SerialiableLightCommonData commonData;

        [ProtoMember(2)]
        public SerialiableSpotLightData spotData;
    }

    /// <summary>
    /// 序列化光源公共数据
    /// </summary>
    [ProtoContract(SkipConstructor = false)]
    class SerialiableLightCommonData
    {
        [ProtoMember(1)]
        public string name;

        [ProtoMember(2)]
        public float posX;
        [ProtoMember(3)]
        public float posY;
        [ProtoMember(4)]
        public float posZ;

        /// <summary>
        /// Rotation is stored as three angles with no W, unlike the quaternion used for
        /// decorations.
        /// </summary>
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

        /// <summary>
        /// 亮度
        /// </summary>
        [ProtoMember(13)]
        public float intensity;
    }

    /// <summary>
    /// 序列化聚光灯数据
    /// </summary>
    [ProtoContract(SkipConstructor = false)]
    class SerialiableSpotLightData
    {
        /// <summary>
        /// 角度
        /// </summary>
        [ProtoMember(1)]
        public float SpotAngle;
    }

    [ProtoContract(SkipConstructor = false)]
    class SerialiableLight
    {
        [ProtoMember(1)]
        public List<SerialiablePointLight> lstPointLight;
        [ProtoMember(2)]
        public List<SerialiableSpotLight> lstSpotLight;

        /// <summary>
        /// The constructor runs before protobuf-net fills the object, so both lists exist even when
        /// a map has no lights of that kind. Readers get an empty list rather than null.
        /// </summary>
        public SerialiableLight()
        {
            lstPointLight = new List<SerialiablePointLight>();
            lstSpotLight = new List<SerialiableSpotLight>();
        }
    }
}
