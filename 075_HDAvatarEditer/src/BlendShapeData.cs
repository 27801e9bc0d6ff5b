/*
 * Holds a name, per-vertex position, normal and tangent deltas, and two weights in one struct.
 * Copying the struct copies only the array references, so the copies share the same delta arrays.
 */
using UnityEngine;

namespace HDAvatarEditer
{
    public struct BlendShapeData
    {
        public string Name;
        public Vector3[] DeltaVertices;
        public Vector3[] DeltaNormals;
        public Vector3[] DeltaTangents;
        public float Weight;
        public float FrameWeight;

        /// <summary>
        /// This runs only when called with arguments; a bare new BlendShapeData() zero-fills
        /// instead, leaving Name null and FrameWeight 0 rather than 100.
        /// </summary>
        public BlendShapeData(string InName = "", Vector3[] InDeltaVertices = null, Vector3[] InDeltaNormals = null,
            Vector3[] InDeltaTangents = null, float InWeight = 0, float InFrameWeight = 100)
        {
            Name = InName;
            DeltaVertices = InDeltaVertices;
            DeltaNormals = InDeltaNormals;
            DeltaTangents = InDeltaTangents;
            Weight = InWeight;
            FrameWeight = InFrameWeight;
        }
    }
}
