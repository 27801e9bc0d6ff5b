// Part of the Unity engine stand-in (stubs/UnityEngine): the members the voxel terrain (154) calls: a mesh's triangles
// from an array (its normals from a list are in HDAvatarMembers.cs), a block of 32-bit pixels, the camera's depth texture mode, and what the device supports (no compute
// shaders here, so the terrain takes its CPU paths). Gizmos draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public sealed partial class Mesh
    {
        public void SetTriangles(int[] inTriangles, int submesh) { triangles = (int[])inTriangles.Clone(); }
    }

    public partial class Texture2D
    {
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            SetPixels(x, y, blockWidth, blockHeight, System.Array.ConvertAll(colors, c => (Color)c));
        }
    }

    public partial class Camera
    {
        public DepthTextureMode depthTextureMode { get; set; }
    }

    public sealed partial class SystemInfo
    {
        public static bool supportsComputeShaders { get { return false; } }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public sealed partial class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine
{
    public partial struct Mathf
    {
        private static readonly int[] s_Perm = BuildPermutation();

        private static int[] BuildPermutation()
        {
            var random = new System.Random(0);
            var p = new int[512];
            var basePerm = new int[256];
            for (int i = 0; i < 256; i++) basePerm[i] = i;
            for (int i = 255; i > 0; i--) { int j = random.Next(i + 1); int t = basePerm[i]; basePerm[i] = basePerm[j]; basePerm[j] = t; }
            for (int i = 0; i < 512; i++) p[i] = basePerm[i & 255];
            return p;
        }

        private static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }

        private static float Grad(int hash, float x, float y)
        {
            switch (hash & 3) { case 0: return x + y; case 1: return -x + y; case 2: return x - y; default: return -x - y; }
        }

        /// <summary>2D gradient noise in 0..1, the same for the same point.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)System.Math.Floor(x) & 255, yi = (int)System.Math.Floor(y) & 255;
            float xf = x - (float)System.Math.Floor(x), yf = y - (float)System.Math.Floor(y);
            float u = Fade(xf), v = Fade(yf);
            int aa = s_Perm[s_Perm[xi] + yi], ab = s_Perm[s_Perm[xi] + yi + 1];
            int ba = s_Perm[s_Perm[xi + 1] + yi], bb = s_Perm[s_Perm[xi + 1] + yi + 1];
            float x1 = Lerp(Grad(aa, xf, yf), Grad(ba, xf - 1, yf), u);
            float x2 = Lerp(Grad(ab, xf, yf - 1), Grad(bb, xf - 1, yf - 1), u);
            return Clamp01((Lerp(x1, x2, v) + 1) / 2);
        }
    }
}
