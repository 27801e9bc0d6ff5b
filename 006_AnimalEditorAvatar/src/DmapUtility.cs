/*
 * Builds DMapData assets of per-vertex offsets in three ways: by subtracting a base mesh from a
 * target mesh with the same vertex count, by sampling a color texture through the base mesh's
 * second UV set, or by reading the last frame of a named blend shape. Each builder first checks
 * its inputs and throws an Exception with a message on missing or mismatched data, then creates a
 * new DMapData instance that holds the arrays. The texture route fills only the vertex offsets.
 * GetBlendShapeNames is a Mesh extension that lists blend shape names by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimalEditor.Avatar
{
    public static class DmapUtility
    {
        public static DMapData GetDmapFromMesh(Mesh baseMesh, Mesh targetMesh)
        {
            if (baseMesh == null)
            {
                throw new Exception("未选择BaseModel");
            }
            if (targetMesh == null)
            {
                throw new Exception("未选择TargetModel");
            }
            if (baseMesh.vertexCount != targetMesh.vertexCount)
            {
                throw new Exception($"baseMesh顶点数为: {baseMesh.vertexCount}  " +
                                    $"  targetMesh顶点数为: {targetMesh.vertexCount}" +
                                    ", 数量不一致无法生成Dmap!");
            }
            DMapData dmapAsset = ScriptableObject.CreateInstance<DMapData>();

            var vertexOffsetArray = new Vector3[baseMesh.vertexCount];
            var normalArray = new Vector3[baseMesh.normals.Length];
            // The normal and tangent arrays are sized from the base mesh, so the target mesh's
            // arrays must be at least as long.
            var tangentArray = new Vector3[baseMesh.tangents.Length];

            for (var i = 0; i < vertexOffsetArray.Length; i++)
            {
                // The offset is target minus base, so adding it to a base vertex gives the target
                // vertex.
                vertexOffsetArray[i] = targetMesh.vertices[i] - baseMesh.vertices[i];
            }

            for (var i = 0; i < normalArray.Length; i++)
            {
                normalArray[i] = targetMesh.normals[i] - baseMesh.normals[i];
            }

            for (var i = 0; i < tangentArray.Length; i++)
            {
                // Tangents are Vector4; the difference converts implicitly to Vector3, which drops
                // w.
                tangentArray[i] = targetMesh.tangents[i] - baseMesh.tangents[i];
            }

            dmapAsset.vertexOffsetArray = vertexOffsetArray;
            dmapAsset.normalOffsetArray = normalArray;
            dmapAsset.tangentOffsetArray = tangentArray;
            return dmapAsset;
        }

        public static DMapData GetDmapFromTexture(Mesh baseMesh, Texture2D targetTexture)
        {
            if (baseMesh == null)
            {
                throw new Exception("未选择BaseModel");
            }
            if (targetTexture == null)
            {
                throw new Exception("未选择TargetTexture");
            }
            var vertexCount = baseMesh.vertexCount;
            var uvs = baseMesh.uv2;
            var vertexs = baseMesh.vertices;
            // This sets the filter mode on the caller's texture itself, and the change stays after
            // the call.
            targetTexture.filterMode = FilterMode.Bilinear;
            if (uvs == null)
            {
                throw new Exception("没有配置第二套uv, 无法生成Dmap!");
            }
            if (uvs.Length != vertexCount)
            {
                throw new Exception($"模型顶点数为: {vertexCount}    二套UV顶点数为: {uvs.Length}" +
                                    ", 数量不一致无法生成Dmap!");
            }
            Vector3[] vertexOffsetArray = new Vector3[vertexCount];

            baseMesh.vertices.CopyTo(vertexs, 0);
            for (var i = 0; i < vertexCount; i++)
            {
                var uv = uvs[i];
                // GetPixelBilinear takes normalized UV coordinates and needs a texture that is
                // readable on the CPU.
                var color = targetTexture.GetPixelBilinear(uv.x, uv.y);
                // Maps each channel value c in 0 to 1 to 1 - 2c: c = 0 gives 1, c = 0.5 gives 0
                // and c = 1 gives -1.
                vertexOffsetArray[i] = Vector3.one - (new Vector3(color.r, color.g, color.b) * 2.0f);
            }
            //相同坐标点合并
            var vertexDict = new Dictionary<Vector3, HashSet<int>>();
            // Vertices are grouped by exact Vector3 equality; each group gets the mean of its
            // sampled offsets, so copies at one position move together. Example: copies with
            // offsets (-1,-1,1) and (-1,0,1) both get (-1,-0.5,1).
            for (var i = 0; i < vertexCount; i++)
            {
                var vertex = vertexs[i];
                if (!vertexDict.ContainsKey(vertex))
                {
                    vertexDict.Add(vertex, new HashSet<int>());
                }
                vertexDict[vertex].Add(i);
            }

            foreach (var item in vertexDict.Values)
            {
                var count = 0;
                var dir = Vector3.zero;
                foreach (var index in item)
                {
                    dir += vertexOffsetArray[index];
                    count++;
                }

                // Each group holds at least one index, so count is never zero.
                dir /= count;
                foreach (var index in item)
                {
                    vertexOffsetArray[index] = dir;
                }
            }

            DMapData dmapAsset = ScriptableObject.CreateInstance<DMapData>();

            dmapAsset.vertexOffsetArray = vertexOffsetArray;
            return dmapAsset;
        }

        public static DMapData GetDmapFromBlendShape(Mesh baseMesh, string blendName)
        {
            if (baseMesh == null)
            {
                throw new Exception("未选择BaseModel");
            }
            if (string.IsNullOrEmpty(blendName))
            {
                throw new Exception("未选择blendName");
            }

            var idx = baseMesh.GetBlendShapeIndex(blendName);
            if (idx < 0)
            {
                throw new Exception($"未选择BlendShape找到\"{blendName}\"");
            }

            var vertexCount = baseMesh.vertexCount;
            Vector3[] vertexOffsetArray = new Vector3[vertexCount];
            Vector3[] normalOffsetArray = new Vector3[vertexCount];
            Vector3[] tangentOffsetArray = new Vector3[vertexCount];
            var count = baseMesh.GetBlendShapeFrameCount(idx);
            // The last frame is the one at full blend weight; its deltas fill all three arrays.
            baseMesh.GetBlendShapeFrameVertices(idx, count - 1, vertexOffsetArray, normalOffsetArray, tangentOffsetArray);

            DMapData dmapAsset = ScriptableObject.CreateInstance<DMapData>();
            dmapAsset.vertexOffsetArray = vertexOffsetArray;
            dmapAsset.normalOffsetArray = normalOffsetArray;
            dmapAsset.tangentOffsetArray = tangentOffsetArray;
            return dmapAsset;
        }


        /// <summary>
        /// Returns an empty array for a mesh with no blend shapes.
        /// </summary>
        public static string[] GetBlendShapeNames(this Mesh mesh)
        {
            var result = new string[mesh.blendShapeCount];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = mesh.GetBlendShapeName(i);
            }
            return result;
        }
    }
}
