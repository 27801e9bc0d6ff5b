/*
 * Protobuf contracts for saved decoration placements. DecPlaceInfo flattens a placement's
 * position, raycast direction, scale and rotation quaternion into single floats through Set, and
 * rebuilds Unity vectors from those floats after deserialization. A template holds a list of
 * placements, and DecorationInfo holds a guid list and a template list plus an isJsonGuid flag.
 */
using System.Collections.Generic;
using UnityEngine;

using ProtoBuf;

namespace VoxelTerrainCore
{
    /// <summary>
    /// SkipConstructor makes protobuf-net create instances without running a constructor, and
    /// IsRequired on every member makes zero values get written too, so all fifteen members are
    /// always present in the bytes.
    /// </summary>
    [ProtoContract(SkipConstructor = true)]
    public class DecPlaceInfo
    {
        [ProtoMember(1, IsRequired = true)]
        public float posX;
        [ProtoMember(2, IsRequired = true)]
        public float posY;
        [ProtoMember(3, IsRequired = true)]
        public float posZ;

        [ProtoMember(4, IsRequired = true)]
        public float directionX;
        [ProtoMember(5, IsRequired = true)]
        public float directionY;
        [ProtoMember(6, IsRequired = true)]
        public float directionZ;

        [ProtoMember(7, IsRequired = true)]
        public float scaleX;
        [ProtoMember(8, IsRequired = true)]
        public float scaleY;
        [ProtoMember(9, IsRequired = true)]
        public float scaleZ;

        [ProtoMember(10, IsRequired = true)]
        public float rotateX;
        [ProtoMember(11, IsRequired = true)]
        public float rotateY;
        [ProtoMember(12, IsRequired = true)]
        public float rotateZ;
        [ProtoMember(13, IsRequired = true)]
        public float rotateW;

        [ProtoMember(14, IsRequired = true)]
        public int nCombateId;

        [ProtoMember(15, IsRequired = true)]
        public bool isMainMaterial;

        /// <summary>
        /// These Unity-typed fields are not protobuf members; only OnDeserialized fills them and
        /// Set leaves them unchanged, so after Set they still hold their earlier values.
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
            roate = new Quaternion(rotateX, rotateY, rotateZ, rotateW);
            raycastDirection = new Vector3(directionX, directionY, directionZ);
        }

        /// <summary>
        /// Copies the quaternion as x, y, z, w, the same order OnDeserialized uses to rebuild it;
        /// nId and isMain go straight to members 14 and 15.
        /// </summary>
        public void Set(DecorationPlaceInfo palceInfo, int nId, bool isMain)
        {
            posX = palceInfo.Position.x;
            posY = palceInfo.Position.y;
            posZ = palceInfo.Position.z;

            scaleX = palceInfo.Scale.x;
            scaleY = palceInfo.Scale.y;
            scaleZ = palceInfo.Scale.z;

            rotateX = palceInfo.Rotate.x;
            rotateY = palceInfo.Rotate.y;
            rotateZ = palceInfo.Rotate.z;
            rotateW = palceInfo.Rotate.w;

            directionX = palceInfo.RaycastDirection.x;
            directionY = palceInfo.RaycastDirection.y;
            directionZ = palceInfo.RaycastDirection.z;

            nCombateId = nId;
            isMainMaterial = isMain;
        }
    }

    [ProtoContract]
    public class DecorationTemplateInfo
    {
        [ProtoMember(1)]
        public List<DecPlaceInfo> decorationPlaceInfoList;
    }

    [ProtoContract]
    public class DecorationInfo
    {
        [ProtoMember(1)]
        public List<string> decorationGuidList;

        [ProtoMember(2)]
        public List<DecorationTemplateInfo> templateInfoList;

        [ProtoMember(3)]
        public bool isJsonGuid;
    }
}
