/*
 * Caches one mesh part's skinning data: current vertices, normals, tangents and bone weights, a
 * second "Orgin/Orign" set of the same arrays, plus bind poses, bone names and naming strings. The
 * Set* methods copy a caller's list into a newly allocated array. SetBindPoses instead writes into
 * the existing array when the length already matches. Both constructors copy array and list
 * references rather than their contents, so copies of one instance share the same buffers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HDAvatarEditer
{
    /// <summary>
    /// Being a struct, assigning an instance copies its fields, but every array and the ResId list
    /// are reference types, so both copies still point at the same data.
    /// </summary>
    public struct CacheMeshInfo : ILoadedData
    {
        /// <summary>
        /// Kept independently of the arrays: none of the Set* methods update it, so it can disagree
        /// with Vertices.Length unless the caller keeps the two in step.
        /// </summary>
        public int VertexCount;

        public string PartName;

        public string SubpartName;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Vector3[] m_vertices;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Vector3[] m_normals;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Vector4[] m_tangents;

        /// <summary>
        /// Only the Set* methods and the constructors can replace the array, but callers can still
        /// overwrite its elements through the reference this getter returns.
        /// </summary>
        public Vector3[] Vertices
        {
            get
            {
                return m_vertices;
            }

            private set
            {
                m_vertices = value;
            }
        }

        public Vector3[] Normals
        {
            get
            {
                return m_normals;
            }

            private set
            {
                m_normals = value;
            }
        }
        public Vector4[] Tangents
        {
            get
            {
                return m_tangents;
            }

            private set
            {
                m_tangents = value;
            }
        }

        public BoneWeight[] BoneWeights;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Matrix4x4[] m_BindPoses;



        public string ModelName;

        /// <summary>
        /// These Orgin/Orign arrays are a separate set from Vertices, Normals, Tangents and
        /// BoneWeights; only SetOrgin* and the constructors fill them, and nothing here keeps the
        /// two sets aligned.
        /// </summary>
        public BoneWeight[] OrginBoneWeights;
        public Vector3[] OrignVetexs;
        public Vector3[] OrignNormals;
        public Vector4[] OrginTangents;

        public string[] BoneNames;

        public Matrix4x4[] BindPoses
        {
            get
            {
                return m_BindPoses;
            }

            private set
            {
                m_BindPoses = value;
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string mName;

        public string Name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }

        /// <summary>
        /// Fixed at BodyPart no matter what data the instance holds.
        /// </summary>
        public MODIFIER_TYPE Type
        {
            get
            {
                return MODIFIER_TYPE.BodyPart;
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<ResId> mRelativeResIdList;

        public List<ResId> RelativeResIdList
        {
            get
            {
                return mRelativeResIdList;
            }

            set
            {
                mRelativeResIdList = value;
            }
        }

        public void LoadFromCharacterData(CharacterBase C)
        {

        }
        public void SaveToCharacterData(CharacterBase C)
        {

        }

        /// <summary>
        /// Each call allocates a fresh array, even when the length is unchanged, so arrays handed
        /// out earlier are not altered. A three-entry list gives a length-3 array, an empty list a
        /// zero-length array, and a null list throws on Count.
        /// </summary>
        public void SetVertices(List<Vector3> Invertices)
        {
            Vertices = new Vector3[Invertices.Count];
            for(int i=0; i< Invertices.Count; ++i)
            {
                Vertices[i] = Invertices[i];
            }
        }

        public void SetNormal(List<Vector3> InNormals)
        {
            Normals = new Vector3[InNormals.Count];
            for (int i = 0; i < InNormals.Count; ++i)
            {
                Normals[i] = InNormals[i];
            }
        }

        public void SetTangents(List<Vector4> InTangents)
        {
            Tangents = new Vector4[InTangents.Count];
            for (int i = 0; i < InTangents.Count; ++i)
            {
                Tangents[i] = InTangents[i];
            }
        }

        public void SetOrginVertices(List<Vector3> Invertices)
        {
            OrignVetexs = new Vector3[Invertices.Count];
            for (int i = 0; i < Invertices.Count; ++i)
            {
                OrignVetexs[i] = Invertices[i];
            }
        }

        public void SetOrginNormal(List<Vector3> InNormals)
        {
            OrignNormals = new Vector3[InNormals.Count];
            for (int i = 0; i < InNormals.Count; ++i)
            {
                OrignNormals[i] = InNormals[i];
            }
        }

        public void SetOrginTangents(List<Vector4> InTangents)
        {
            OrginTangents = new Vector4[InTangents.Count];
            for (int i = 0; i < InTangents.Count; ++i)
            {
                OrginTangents[i] = InTangents[i];
            }
        }

        public void SetBindPoses(Matrix4x4[] InBindposes)
        {
            // Null or empty input leaves the previous bind poses in place. SetVertices differs
            // here, because an empty list there replaces the array with an empty one.
            if(InBindposes==null || InBindposes.Length ==0)
               return;
            // The existing array is reused when the lengths match: four stored poses and four
            // incoming poses are overwritten in place, which also changes any copy that shares the
            // array. Five incoming poses allocate a new length-5 array instead.
            if(BindPoses==null || BindPoses.Length!=InBindposes.Length)
                BindPoses = new Matrix4x4[InBindposes.Length];
            for (int i = 0; i < BindPoses.Length; ++i)
            {
                BindPoses[i] = InBindposes[i];
            }
        }

        /// <summary>
        /// Same rules as the array overload: null or empty input is ignored, and an array of equal
        /// length is reused.
        /// </summary>
        public void SetBindPoses(List<Matrix4x4> InBindposes)
        {
            if (InBindposes == null || InBindposes.Count == 0)
                return;
            if (BindPoses == null || BindPoses.Length != InBindposes.Count)
                BindPoses = new Matrix4x4[InBindposes.Count];
            for (int i = 0; i < BindPoses.Length; ++i)
            {
                BindPoses[i] = InBindposes[i];
            }
        }

        /// <summary>
        /// SubpartName takes priority when it is non-empty. With PartName "Hair" and SubpartName ""
        /// (or null), the result is "Hair".
        /// </summary>
        public string GetPartName()
        {
            return (string.IsNullOrEmpty(SubpartName))?this.PartName : SubpartName;
        }

        /// <summary>
        /// The this() call zero-initialises every field, so the property setters can be used inside
        /// a struct constructor. The copy is shallow: arrays and the ResId list are shared with the
        /// source.
        /// </summary>
        public CacheMeshInfo(CacheMeshInfo CopyCacheMesh) : this()
        {
            VertexCount = CopyCacheMesh.VertexCount;
            PartName = CopyCacheMesh.PartName;
            SubpartName = CopyCacheMesh.SubpartName;
            Vertices = CopyCacheMesh.Vertices;
            Normals = CopyCacheMesh.Normals;
            Tangents = CopyCacheMesh.Tangents;
            BoneWeights = CopyCacheMesh.BoneWeights;
            BindPoses = CopyCacheMesh.BindPoses;
            ModelName = CopyCacheMesh.ModelName;
            BoneNames = CopyCacheMesh.BoneNames;
            Name = CopyCacheMesh.Name;
            RelativeResIdList = CopyCacheMesh.RelativeResIdList;
            OrginBoneWeights = CopyCacheMesh.OrginBoneWeights;
            OrignVetexs = CopyCacheMesh.OrignVetexs;
            OrignNormals = CopyCacheMesh.OrignNormals;
            OrginTangents = CopyCacheMesh.OrginTangents;
        }
        /// <summary>
        /// The parameter order puts InOrignNormals before InOrignVetexs, the reverse of the field
        /// order, so positional arguments must follow this order. For a struct, new CacheMeshInfo()
        /// with no arguments runs the implicit zero-initialiser rather than this constructor,
        /// leaving the strings null instead of "".
        /// </summary>
        public CacheMeshInfo(
            int InVertexCount = 0,
            string InPartName = "",
            string InSubpartName = "",
            Vector3[] InVertices = null,
            Vector3[] InNormals = null,
            Vector4[] InTangents = null,
            BoneWeight[] InBoneWeights = null,
            Matrix4x4[] InBindPoses = null,
            string InModelName = "",
            string[] InBoneNames = null,
            string InName = "",
            List<ResId> InRelativeResIdList = null,
            BoneWeight[] InOrginBoneWeights = null,
            Vector3[] InOrignNormals = null,
            Vector3[] InOrignVetexs=null,
            Vector4[] InOrginTangents=null
            ) : this()
        {
            VertexCount = InVertexCount;
            PartName = InPartName;
            SubpartName = InSubpartName;
            Vertices = InVertices;
            Normals = InNormals;
            Tangents = InTangents;
            BoneWeights = InBoneWeights;
            BindPoses = InBindPoses;
            ModelName = InModelName;
            BoneNames = InBoneNames;
            Name = InName;
            RelativeResIdList = InRelativeResIdList;
            OrginBoneWeights = InOrginBoneWeights;
            OrignVetexs = InOrignVetexs;
            OrignNormals = InOrignNormals;
            OrginTangents = InOrginTangents;
        }

  
    }


   

}
