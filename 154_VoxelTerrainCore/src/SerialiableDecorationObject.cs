/*
 * Protobuf records for placed decorations: an ID plus a placement. The placement stores position,
 * raycast direction, normal, scale and a quaternion rotation as separate floats. SkipConstructor
 * means protobuf-net builds these without running a constructor. After reading, OnDeserialized
 * rebuilds the Vector3 and Quaternion fields from the floats.
 */
using ProtoBuf;
using UnityEngine;

namespace VoxelTerrainCore
{
    [ProtoContract(SkipConstructor = true)]
    struct SerialiableDecorationPlaceInfo
    {
        /// <summary>
        /// IsRequired makes protobuf-net write these fields even when they are zero.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        private float posX;
        [ProtoMember(2, IsRequired = true)]
        private float posY;
        [ProtoMember(3, IsRequired = true)]
        private float posZ;

        [ProtoMember(4, IsRequired = true)]
        private float directionX;
        [ProtoMember(5, IsRequired = true)]
        private float directionY;
        [ProtoMember(6, IsRequired = true)]
        private float directionZ;

        [ProtoMember(7, IsRequired = true)]
        private float normalX;
        [ProtoMember(8, IsRequired = true)]
        private float normalY;
        [ProtoMember(9, IsRequired = true)]
        private float normalZ;

        [ProtoMember(10, IsRequired = true)]
        private float scaleX;
        [ProtoMember(11, IsRequired = true)]
        private float scaleY;
        [ProtoMember(12, IsRequired = true)]
        private float scaleZ;

        [ProtoMember(13, IsRequired = true)]
        private float rotateX;
        [ProtoMember(14, IsRequired = true)]
        private float rotateY;
        [ProtoMember(15, IsRequired = true)]
        private float rotateZ;
        [ProtoMember(16, IsRequired = true)]
        private float rotateW;

        /// <summary>
        /// These are not protobuf members. They are filled only by OnDeserialized and are never
        /// written out, so changing them doesn't change the serialized data.
        /// </summary>
        public Vector3 pos;
        public Vector3 scale;
        public Quaternion roate;
        public Vector3 raycastDirection;

        [ProtoAfterDeserialization]
        public void OnDeserialized()
        {
            pos = new Vector3(posX, posY, posZ);
            scale = new Vector3(scaleX, scaleY, scaleZ);
            // The components map in x, y, z, w order to tags 13 to 16.
            roate = new Quaternion(rotateX, rotateY, rotateZ, rotateW);
            raycastDirection = new Vector3(directionX, directionY, directionZ);
        }
    }




    [ProtoContract(SkipConstructor = true)]
    class SerialiableDecorationObject
    {
        [ProtoMember(1, IsRequired = true)]
        public ushort ID;

        /// <summary>
        /// PlaceInfo is a struct, so reading it from an object yields a copy, and edits to that
        /// copy don't reach the stored value.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public SerialiableDecorationPlaceInfo PlaceInfo;
    }
}
