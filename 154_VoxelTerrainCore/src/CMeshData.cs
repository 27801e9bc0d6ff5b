/*
 * Plain container of mesh data: vertex, triangle-index and normal lists, per-entry texture indices
 * and blend-factor arrays, an integer position, and an optional nested mesh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VoxelTerrainCore
{
    class CMeshData
    {
        public List<Vector3> meshVertices = new List<Vector3>();
        public List<int> meshTrianges = new List<int>();
        public List<Vector3> meshNormals = new List<Vector3>();
        public Vector3i vect3iPosition;
        /// <summary>
        /// Null unless assigned; when set, it holds another instance of the same layout.
        /// </summary>
        public CMeshData lowMeshData=null;
        public int needMatNumber = 1;
        public List<int> lstTextureIndex = new List<int>();
        public List<float[]> lstBlendFactors = new List<float[]>();
    }
}
