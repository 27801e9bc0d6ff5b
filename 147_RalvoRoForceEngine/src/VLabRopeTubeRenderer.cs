using UnityEngine;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// The tube mesh drawn along a pulley rope: points with their rotations, a radius and an edge count. Drawing is a
    /// renderer's work, so it keeps the shape it was given (Update takes the latest points as its shape).
    /// </summary>
    public class VLabRopeTubeRenderer
    {
        private readonly GameObject owner;
        private readonly Material material;
        private Vector3[] points = new Vector3[0];
        private Quaternion[] rotations = new Quaternion[0];

        public bool calculateTangents;
        public int EdgeCount { get; private set; }
        public float Radius { get; private set; }
        /// <summary>The points of the last Update.</summary>
        public Vector3[] Shape { get; private set; }

        public VLabRopeTubeRenderer(GameObject owner, Material material, bool calculateTangents)
        {
            this.owner = owner;
            this.material = material;
            this.calculateTangents = calculateTangents;
            Shape = new Vector3[0];
        }

        public void SetEdgeCount(int count) { EdgeCount = count; }
        public void SetRadius(float radius) { Radius = radius; }

        public void SetPointsAndRotations(Vector3[] points, Quaternion[] rotations)
        {
            this.points = points ?? new Vector3[0];
            this.rotations = rotations ?? new Quaternion[0];
        }

        public void Update()
        {
            Shape = (Vector3[])points.Clone();
        }
    }
}
