// Part of the Unity engine stand-in (stubs/UnityEngine): members 075's HD avatar calls. Meshes give their vertices,
// normals and tangents into lists and drop their blend shapes; a skinned renderer keeps a weight per blend shape;
// an animator keeps applyRootMotion and its avatar; a projector keeps its size; a compute buffer keeps the data set on
// it and gives it back (no kernel runs: Dispatch does nothing, the code's CPU path is the one that computes here);
// a bundle gives its .txt, .bytes, .json and .xml entries as TextAssets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Mesh
    {
        public void GetVertices(List<Vector3> list) { list.Clear(); list.AddRange(vertices); }
        public void GetNormals(List<Vector3> list) { list.Clear(); list.AddRange(normals); }
        public void GetTangents(List<Vector4> list) { list.Clear(); list.AddRange(tangents); }
        public void SetNormals(List<Vector3> list) { normals = list.ToArray(); }
        public void ClearBlendShapes() { m_BlendShapes.Clear(); }
        /// <summary>Each shape has one frame here, at full weight.</summary>
        public float GetBlendShapeFrameWeight(int shapeIndex, int frameIndex) { return 100f; }
    }

    public partial class SkinnedMeshRenderer
    {
        readonly Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();

        public float GetBlendShapeWeight(int index)
        {
            float weight;
            return m_BlendShapeWeights.TryGetValue(index, out weight) ? weight : 0f;
        }

        public void SetBlendShapeWeight(int index, float value) { m_BlendShapeWeights[index] = value; }
    }

    public partial class Animator
    {
        public bool applyRootMotion { get; set; }
    }

    public class Projector : Behaviour
    {
        public float orthographicSize { get; set; } = 10f;
        public bool orthographic { get; set; }
        public Material material { get; set; }
    }

    public partial class ComputeBuffer : IDisposable
    {
        Array m_Data;

        public ComputeBuffer(int count, int stride)
        {
            this.count = count;
            this.stride = stride;
        }

        public int count { get; private set; }
        public int stride { get; private set; }

        public void SetData(Array data) { m_Data = (Array)data.Clone(); }

        public void GetData(Array data)
        {
            if (m_Data != null)
                Array.Copy(m_Data, data, Math.Min(m_Data.Length, data.Length));
        }

        public void Release() { m_Data = null; }
        public void Dispose() { Release(); }
    }

    public partial class ComputeShader
    {
        readonly List<string> m_Kernels = new List<string>();

        public int FindKernel(string name)
        {
            if (!m_Kernels.Contains(name))
                m_Kernels.Add(name);
            return m_Kernels.IndexOf(name);
        }

        public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) { }
        public void SetInt(string name, int value) { }
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }
    }
}

namespace UnityEngine
{
    /// <summary>A skeleton description an animator uses; here it keeps its name.</summary>
    public class Avatar : Object
    {
        public bool isValid { get { return true; } }
        public bool isHuman { get { return true; } }
    }

    public partial class Animator
    {
        public Avatar avatar { get; set; }
    }
}

namespace UnityEngine
{
    public partial class AssetBundle
    {
        /// <summary>Entries a bundle gives as TextAssets (named by file name without extension), as Unity does.</summary>
        static readonly string[] TextAssetExtensions = { ".txt", ".bytes", ".json", ".xml" };

        Object LoadText(string key, System.Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset)))
                return null;
            Object o;
            if (m_Loaded.TryGetValue(key, out o) && o) return o;
            o = new TextAsset(m_Entries[key]) { name = System.IO.Path.GetFileNameWithoutExtension(key) };
            m_Loaded[key] = o;
            return o;
        }
    }
}

namespace UnityEngine
{
    public partial class ComputeBuffer
    {
        public void SetData<T>(List<T> data) { SetData(data.ToArray()); }
    }
}
