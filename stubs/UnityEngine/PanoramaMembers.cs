// Part of the Unity engine stand-in: what 097's panorama meshes and textures call (normals recalculated from the
// triangles, meshes combined, raw texture data from native memory, compression kept as a flag) and IMGUI's
// GUI.Button, which is never pressed here (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public sealed partial class Mesh
    {
        /// <summary>Each vertex's normal: the normalized sum of its triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            var v = vertices;
            var t = triangles;
            var n = new Vector3[v.Length];
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                var face = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        /// <summary>The meshes' vertices, uvs and triangles one after another (moved by their matrices if asked).</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var vs = new List<Vector3>();
            var uvs = new List<Vector2>();
            var ts = new List<int>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                int offset = vs.Count;
                foreach (var p in c.mesh.vertices) vs.Add(useMatrices ? c.transform.MultiplyPoint3x4(p) : p);
                uvs.AddRange(c.mesh.uv);
                foreach (var i in c.mesh.triangles) ts.Add(i + offset);
            }
            vertices = vs.ToArray();
            uv = uvs.ToArray();
            triangles = ts.ToArray();
        }
    }

    public partial class Texture2D
    {
        public void LoadRawTextureData(IntPtr data, int size)
        {
            var bytes = new byte[size];
            Marshal.Copy(data, bytes, 0, size);
            LoadRawTextureData(bytes);
        }

        public bool isCompressed { get; private set; }

        public void Compress(bool highQuality) { isCompressed = true; }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }
}
