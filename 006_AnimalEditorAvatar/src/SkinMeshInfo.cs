/*
 * Holds a skinned mesh setup with per-vertex min and max DMap offsets. ApplyToSkinedMeshRenderer
 * copies the mesh, materials and bones onto a renderer and, when a DMapPart is given, passes it
 * the mesh and the six offset arrays.
 */
using UnityEngine;

namespace AnimalEditor.Avatar
{
    /// <summary>
    /// 模型信息， 用于初始化以及部件的变换
    /// 增加字段的时候需要手动增加相关的操作方法
    /// </summary>
    internal class SkinMeshInfo
    {
        
        public Transform[] bones;
        public Transform rootBone;
        public Mesh shareMesh;
        public Material[] materials;

        //Dmap信息
        public Vector3[] offsetMin;
        /// <summary>
        /// Min and max pairs for vertices, normals and tangents are passed to DMapPart.SetMesh in
        /// the declared order.
        /// </summary>
        public Vector3[] offsetMax;
        public Vector3[] normalOffsetMin;
        public Vector3[] normalOffsetMax;
        public Vector3[] tangentOffsetMin;
        public Vector3[] tangentOffsetMax;

        internal void ApplyToSkinedMeshRenderer(SkinnedMeshRenderer smr, DMapPart dMapPart)
        {
            smr.sharedMesh = shareMesh;
            smr.materials = materials;
            smr.sharedMaterials = materials;
            smr.bones = bones;
            smr.rootBone = rootBone;
            if (dMapPart != null)
            {
                dMapPart.SetMesh(shareMesh, offsetMin, offsetMax, normalOffsetMin, normalOffsetMax, tangentOffsetMin, tangentOffsetMax);
            }
        }
    }
}
