using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnimalEditor.Avatar
{
    /// <summary>
    /// Merges the skins of an avatar's parts into one skinned mesh on its skeleton: vertices,
    /// normals, tangents, uvs and triangles (one sub-range a part), bone weights re-pointed at the
    /// skeleton's bones of the same names, the parts' materials in order, and the parts' fat/thin
    /// D-map offsets laid end to end (zero where a part has none).
    /// </summary>
    static class MeshUtility
    {
        public static SkinMeshInfo CombineSkinMeshRenderer(SkinAsset[] skinAssets, Transform skeletonRoot)
        {
            var parts = (skinAssets ?? new SkinAsset[0]).Where(s => s != null && s.skinMesh && s.skinMesh.sharedMesh != null).ToArray();
            if (parts.Length == 0) return null;

            var skeletonBones = skeletonRoot ? skeletonRoot.GetComponentsInChildren<Transform>(true).ToList() : new List<Transform>();
            var bones = new List<Transform>();
            var vertices = new List<Vector3>();
            var normals = new List<Vector3>();
            var tangents = new List<Vector4>();
            var uv = new List<Vector2>();
            var uv2 = new List<Vector2>();
            var triangles = new List<int>();
            var weights = new List<BoneWeight>();
            var materials = new List<Material>();
            var offsetMin = new List<Vector3>();
            var offsetMax = new List<Vector3>();
            var normalOffsetMin = new List<Vector3>();
            var normalOffsetMax = new List<Vector3>();
            var tangentOffsetMin = new List<Vector3>();
            var tangentOffsetMax = new List<Vector3>();

            foreach (var part in parts)
            {
                var mesh = part.skinMesh.sharedMesh;
                int start = vertices.Count;
                int count = mesh.vertexCount;
                vertices.AddRange(mesh.vertices);
                normals.AddRange(Fill(mesh.normals, count));
                tangents.AddRange(Fill(mesh.tangents, count));
                uv.AddRange(Fill(mesh.uv, count));
                uv2.AddRange(Fill(mesh.uv2, count));
                triangles.AddRange(mesh.triangles.Select(i => i + start));
                materials.AddRange(part.skinMesh.sharedMaterials);

                // The part's bone indexes point into its own bone list; each bone is found on the
                // skeleton by name (else the part's own bone is kept).
                var map = (part.skinMesh.bones ?? new Transform[0]).Select(b =>
                {
                    var target = b ? skeletonBones.FirstOrDefault(s => s.name == b.name) ?? b : b;
                    int index = bones.IndexOf(target);
                    if (index < 0) { bones.Add(target); index = bones.Count - 1; }
                    return index;
                }).ToArray();
                weights.AddRange(Fill(mesh.boneWeights, count).Select(w => new BoneWeight
                {
                    boneIndex0 = Map(map, w.boneIndex0), boneIndex1 = Map(map, w.boneIndex1),
                    boneIndex2 = Map(map, w.boneIndex2), boneIndex3 = Map(map, w.boneIndex3),
                    weight0 = w.weight0, weight1 = w.weight1, weight2 = w.weight2, weight3 = w.weight3
                }));

                DmapMesh dmap = null;
                if (part.fatDMap is DMapData || part.thinDMap is DMapData)
                    dmap = new DmapMesh(mesh, part.fatDMap as DMapData, part.thinDMap as DMapData);
                else if (part.fatDMap is Texture2D || part.thinDMap is Texture2D)
                    dmap = new DmapMesh(mesh, part.fatDMap as Texture2D, part.thinDMap as Texture2D);
                offsetMin.AddRange(Fill(dmap?.OffsetMin, count));
                offsetMax.AddRange(Fill(dmap?.OffsetMax, count));
                normalOffsetMin.AddRange(Fill(dmap?.NormalOffsetMin, count));
                normalOffsetMax.AddRange(Fill(dmap?.NormalOffsetMax, count));
                tangentOffsetMin.AddRange(Fill(dmap?.TangentOffsetMin, count));
                tangentOffsetMax.AddRange(Fill(dmap?.TangentoffsetMax, count));
            }

            var combined = new Mesh { name = "CombinedSkin" };
            combined.vertices = vertices.ToArray();
            combined.normals = normals.ToArray();
            combined.tangents = tangents.ToArray();
            combined.uv = uv.ToArray();
            combined.uv2 = uv2.ToArray();
            combined.triangles = triangles.ToArray();
            combined.boneWeights = weights.ToArray();
            combined.bindposes = bones.Select(b => b ? b.worldToLocalMatrix * (skeletonRoot ? skeletonRoot.localToWorldMatrix : Matrix4x4.identity) : Matrix4x4.identity).ToArray();
            combined.RecalculateBounds();

            return new SkinMeshInfo
            {
                bones = bones.ToArray(),
                rootBone = skeletonRoot,
                shareMesh = combined,
                materials = materials.ToArray(),
                offsetMin = offsetMin.ToArray(),
                offsetMax = offsetMax.ToArray(),
                normalOffsetMin = normalOffsetMin.ToArray(),
                normalOffsetMax = normalOffsetMax.ToArray(),
                tangentOffsetMin = tangentOffsetMin.ToArray(),
                tangentOffsetMax = tangentOffsetMax.ToArray(),
            };
        }

        static int Map(int[] map, int index)
        {
            return index >= 0 && index < map.Length ? map[index] : 0;
        }

        /// <summary>The array when it has one entry a vertex, else count default entries.</summary>
        static T[] Fill<T>(T[] values, int count)
        {
            return values != null && values.Length == count ? values : new T[count];
        }
    }

    static class RenderTextureExtensions
    {
        /// <summary>Makes the texture on the device if it is not there (after a device loss or a Release).</summary>
        public static void InitRt(this RenderTexture rt)
        {
            if (rt != null && !rt.IsCreated()) rt.Create();
        }
    }
}
