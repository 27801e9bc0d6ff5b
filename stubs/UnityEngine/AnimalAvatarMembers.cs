// Part of the Unity engine stand-in (stubs/UnityEngine): members 006's animal avatar calls. Meshes keep
// normals, tangents, a second uv set, bone weights and blend shapes; a skinned renderer bakes its mesh
// as a copy (nothing is skinned); renderers keep their material arrays; MeshFilter and MeshCollider
// keep their mesh; audio sources keep their mixing settings; Graphics.Blit with a material keeps the
// source as the plain Blit does; RaycastNonAlloc gives the ray's collider hits, as Raycast does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public sealed partial class Mesh
    {
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[] m_UV2 = new Vector2[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        readonly List<KeyValuePair<string, Vector3[]>> m_BlendShapes = new List<KeyValuePair<string, Vector3[]>>();

        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = (Vector4[])(value ?? new Vector4[0]).Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])m_UV2.Clone(); } set { m_UV2 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = (BoneWeight[])(value ?? new BoneWeight[0]).Clone(); } }
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];

        public int blendShapeCount { get { return m_BlendShapes.Count; } }
        public string GetBlendShapeName(int shapeIndex) { return m_BlendShapes[shapeIndex].Key; }
        public int GetBlendShapeIndex(string blendShapeName) { return m_BlendShapes.FindIndex(s => s.Key == blendShapeName); }
        /// <summary>Each shape has one frame here.</summary>
        public int GetBlendShapeFrameCount(int shapeIndex) { return 1; }

        /// <summary>
        /// Each call adds a new shape that holds only the vertex deltas, and frameWeight, normals
        /// and tangents are dropped; Unity adds the frame to an existing shape of the same name.
        /// </summary>
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            m_BlendShapes.Add(new KeyValuePair<string, Vector3[]>(shapeName, (Vector3[])deltaVertices.Clone()));
        }

        /// <summary>
        /// The frameIndex argument is ignored, and the normal and tangent deltas come back as zeros
        /// here; Unity returns the stored frame's deltas for all three.
        /// </summary>
        public void GetBlendShapeFrameVertices(int shapeIndex, int frameIndex, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            var deltas = m_BlendShapes[shapeIndex].Value;
            if (deltaVertices != null) System.Array.Copy(deltas, deltaVertices, System.Math.Min(deltas.Length, deltaVertices.Length));
            if (deltaNormals != null) System.Array.Clear(deltaNormals, 0, deltaNormals.Length);
            if (deltaTangents != null) System.Array.Clear(deltaTangents, 0, deltaTangents.Length);
        }

        /// <summary>A copy of the mesh's data (the stand-in's Instantiate of a mesh).</summary>
        internal Mesh CopyMesh()
        {
            var copy = new Mesh { name = name };
            copy.vertices = vertices; copy.triangles = triangles; copy.uv = uv; copy.colors32 = colors32;
            copy.normals = m_Normals; copy.tangents = m_Tangents; copy.uv2 = m_UV2; copy.boneWeights = m_BoneWeights;
            copy.bindposes = bindposes;
            copy.m_BlendShapes.AddRange(m_BlendShapes);
            return copy;
        }
    }

    public partial class Renderer
    {
        [SerializeField] Material[] m_Materials;

        public Material[] sharedMaterials
        {
            get { return m_Materials ?? (material != null ? new[] { material } : new Material[0]); }
            set { m_Materials = value; if (value != null && value.Length > 0) material = value[0]; }
        }

        public Material[] materials
        {
            // Gives the shared array itself here; Unity's materials getter hands back copies of
            // the materials made for this renderer.
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }
    }

    public partial class SkinnedMeshRenderer
    {
        /// <summary>The current pose as a mesh: here the shared mesh's data (nothing is skinned).</summary>
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null || sharedMesh == null) return;
            var copy = sharedMesh.CopyMesh();
            mesh.Clear();
            mesh.vertices = copy.vertices; mesh.triangles = copy.triangles; mesh.uv = copy.uv;
            mesh.normals = copy.normals; mesh.tangents = copy.tangents; mesh.uv2 = copy.uv2;
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        /// <summary>
        /// Gives the same mesh as sharedMesh here; in Unity, reading mesh makes a copy of the mesh
        /// and assigns it to this filter.
        /// </summary>
        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
    }

    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public partial class Animator
    {
        public AnimatorCullingMode cullingMode { get; set; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public partial class AnimationClip
    {
        public WrapMode wrapMode { get; set; }
    }

    public partial class AudioSource
    {
        public bool mute { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
    }

    public sealed partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest); }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { Blit(source, dest); }
    }

    public partial class RenderTexture
    {
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
    }

    public partial class Physics
    {
        /// <summary>The ray's hits on the default layers, as many as the buffer holds.</summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results)
        {
            var hits = CastRay(ray, float.PositiveInfinity, DefaultRaycastLayers);
            int count = System.Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }
    }
}
