/*
 * Holds the nested types of CharacterBase. ROLEMODTYPE is a set of bit flags describing which
 * aspects of a character were modified. The structs are plain data carriers for shoe bone data, a
 * texture's material slot, the result of loading parts, and per-vertex morph deltas.
 */
using System.Collections.Generic;
using UnityEngine;

using HDAvartarModule;

namespace HDAvatarEditer
{
    public partial class CharacterBase : MonoBehaviour
    {
        //从某个角度表示人物
        public enum ROLEMODTYPE
        {
            /// <summary>
            /// Each member occupies its own bit (values 1, 2, 4 … 512), so flags can be combined
            /// with | and tested with &amp;.
            /// </summary>
            Vertices = 1 << 0,
            Matertial = 1 << 1,
            Texture = 1 << 2,
            Bone = 1 << 3,
            Bindpose = 1 << 4,
            Avatar = 1 << 5,
            BoneWeight = 1 << 6,
            Morph = 1 << 7,
            ADJUST_BONE_MODIFY = 1 << 8,
            MESH_DELTA = 1 << 9,
            /// <summary>
            /// (1 &lt;&lt; 10) - 1 = 1023 sets bits 0 through 9, which is exactly every flag above,
            /// so adding an eleventh flag requires raising this shift.
            /// </summary>
            ALLMODTYPES = (1 << 10) - 1,

        }

        public struct ShoeRelativeInfo
        {
            public List<BoneInfo> StandardBonInfos;
            public List<BoneWeight> FootPartBoneWeights;
        }


        public struct TexWithMatInfo
        {
            public Material RelativeMat;
            public string PropertyName;
        }

        struct LoadPartInfosResultData
        {
            public string err;
            public List<string> List_InputPartType;//根据细分的层级 List_InputPartType 可能存在的项
            public List<string> List_RemovePartTypeList;//RemovePartTypeList 移除的 部件类型

        }

        public struct MorphDataInfo
        {
            public Vector3[] DeltaVertices;
            public Vector3[] DeltaNormals;
            public Vector3[] DeltaTangents;
        }
    }
}
