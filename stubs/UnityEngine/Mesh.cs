// Part of the Unity engine stand-in: Mesh, a store of vertices, colours, uvs and triangles. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        readonly List<Vector3> m_Vertices = new List<Vector3>();
        readonly List<Color32> m_Colors = new List<Color32>();
        readonly List<Vector2> m_UV = new List<Vector2>();
        readonly List<int> m_Triangles = new List<int>();

        public Mesh() { }

        public int vertexCount { get { return m_Vertices.Count; } }
        public Vector3[] vertices { get { return m_Vertices.ToArray(); } set { m_Vertices.Clear(); m_Vertices.AddRange(value); } }
        public Color32[] colors32 { get { return m_Colors.ToArray(); } set { m_Colors.Clear(); m_Colors.AddRange(value); } }
        public Vector2[] uv { get { return m_UV.ToArray(); } set { m_UV.Clear(); m_UV.AddRange(value); } }
        public int[] triangles { get { return m_Triangles.ToArray(); } set { m_Triangles.Clear(); m_Triangles.AddRange(value); } }

        public void Clear() { m_Vertices.Clear(); m_Colors.Clear(); m_UV.Clear(); m_Triangles.Clear(); }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); }
        /// <summary>
        /// Ignores submesh in this stub; Unity sets only that submesh's triangles.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh) { triangles = inTriangles.ToArray(); }
        /// <summary>
        /// Empty in this stub, unlike Unity, which recomputes the mesh bounds from its vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }
}
