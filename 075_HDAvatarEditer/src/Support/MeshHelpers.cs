/*
 * Helpers for building an avatar's meshes and textures. Software skinning and a simple normal
 * rebuild work on raw vertex arrays. Area painting tints a texture wherever a colour mask matches.
 * UCombineSkinnedMgr merges a body renderer with its subparts into one renderer and then adds
 * blend shapes to it. The file ends with a singleton loader that fetches a colour-mask bundle
 * through the resource manager and hands the texture and its area data to the request's callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HDAvartarModule;
using LitJson;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>Shader property ids of a subpart's colour, specular colour and gloss.</summary>
    public static class ShaderIDs
    {
        /// <summary>
        /// Looked up once by name, so material code can set these properties by integer id.
        /// </summary>
        public static readonly int _Color = Shader.PropertyToID("_Color");
        public static readonly int _SpecColor = Shader.PropertyToID("_SpecColor");
        public static readonly int _GlossMapScale = Shader.PropertyToID("_GlossMapScale");
    }

    /// <summary>Skins vertices: each vertex moved by the matrices of its bones, by their weights.</summary>
    public static class VertexProcessHelper
    {
        public static void SkinVertex(Vector3[] vertices, BoneWeight[] weights, Matrix4x4[] matrices, ref Vector3[] result)
        {
            // The caller's array is reused when its length already fits, so skinning each frame
            // need not allocate.
            if (result == null || result.Length != vertices.Length)
                result = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                // Vertices with no bone weight, including all of them when weights is null, are
                // copied unskinned.
                if (weights == null || i >= weights.Length)
                {
                    result[i] = vertices[i];
                    continue;
                }
                var w = weights[i];
                Vector3 v = vertices[i];
                // The four influences are summed, each the vertex transformed by its bone matrix
                // and scaled by the weight: weights 0.75 and 0.25 blend three quarters of one
                // bone's transform with a quarter of the other's.
                result[i] = Weighted(matrices, w.boneIndex0, w.weight0, v) + Weighted(matrices, w.boneIndex1, w.weight1, v)
                    + Weighted(matrices, w.boneIndex2, w.weight2, v) + Weighted(matrices, w.boneIndex3, w.weight3, v);
            }
        }

        static Vector3 Weighted(Matrix4x4[] matrices, int index, float weight, Vector3 v)
        {
            // Zero-weight slots and out-of-range bone indices contribute nothing rather than
            // throwing.
            if (weight == 0 || index < 0 || index >= matrices.Length)
                return Vector3.zero;
            return matrices[index].MultiplyPoint3x4(v) * weight;
        }
    }

    /// <summary>Normals of a mesh from its triangles: each vertex's the mean of its faces' normals (a smoothing angle is not applied).</summary>
    public static class NormalSolver
    {
        /// <summary>
        /// The angle parameter is not read; every face touching a vertex counts.
        /// </summary>
        public static void RecalculateNormals(Mesh mesh, float angle)
        {
            if (mesh == null)
                return;
            var vertices = mesh.vertices;
            var triangles = mesh.triangles;
            var normals = new Vector3[vertices.Length];
            // The t + 2 bound ignores a trailing partial triangle.
            for (int t = 0; t + 2 < triangles.Length; t += 3)
            {
                int a = triangles[t], b = triangles[t + 1], c = triangles[t + 2];
                // The cross product is left unnormalised, so larger faces weigh more in the sum.
                var n = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                normals[a] += n;
                normals[b] += n;
                normals[c] += n;
            }
            for (int i = 0; i < normals.Length; i++)
                normals[i] = normals[i].normalized;
            mesh.normals = normals;
        }
    }

    /// <summary>Paints a cloth texture: where the colour mask shows an area's mask colour, the texture takes the area's colour.</summary>
    public class AreaPaint
    {
        readonly int m_AreaCount;
        readonly bool m_Multiply;

        public AreaPaint(int areaCount, bool multiply)
        {
            m_AreaCount = areaCount;
            m_Multiply = multiply;
        }

        /// <summary>A new texture: mainTex with each given area tinted (multiplied, or replaced) by its colour.</summary>
        public Texture PaintArea(Texture2D mainTex, Texture2D mask, List<AreaIDColorInfo> colors)
        {
            if (mainTex == null)
                return null;
            var pixels = mainTex.GetPixels();
            // The new texture has mainTex's size; mainTex itself is only read.
            var result = new Texture2D(mainTex.width, mainTex.height);
            if (mask != null && colors != null && colors.Count > 0)
            {
                for (int y = 0; y < mainTex.height; y++)
                    for (int x = 0; x < mainTex.width; x++)
                    {
                        // The mask may differ in size and is sampled by scaling: with a 512-wide
                        // texture and a 256-wide mask, x = 300 reads mask column 150.
                        var m = mask.GetPixel(x * mask.width / mainTex.width, y * mask.height / mainTex.height);
                        // Only the first matching area in the list paints a pixel; later matches
                        // are skipped by the break.
                        foreach (var area in colors)
                        {
                            if (!Close(m, area.MaskColor))
                                continue;
                            // GetPixels is row-major from the bottom row, so (x, y) sits at y *
                            // width + x.
                            int i = y * mainTex.width + x;
                            // Multiply keeps the texture's shading: a pixel (0.8, 0.8, 0.8) times
                            // area colour (1, 0, 0) gives (0.8, 0, 0); otherwise the area colour
                            // replaces it outright.
                            pixels[i] = m_Multiply ? pixels[i] * area.AreaColor : area.AreaColor;
                            break;
                        }
                    }
            }
            // With no mask or no colours the copy is unchanged.
            result.SetPixels(pixels);
            result.Apply();
            result.name = mainTex.name;
            return result;
        }

        static bool Close(Color a, Color b)
        {
            // Alpha is ignored, and each channel must be within 0.05, so 0.50 matches 0.54 but not
            // 0.56.
            return Mathf.Abs(a.r - b.r) < 0.05f && Mathf.Abs(a.g - b.g) < 0.05f && Mathf.Abs(a.b - b.b) < 0.05f;
        }
    }

    /// <summary>
    /// Combines skinned meshes: a body's renderer and the self-adapting subparts put on it become one mesh, and the
    /// subparts' blend shapes are added to it.
    /// </summary>
    public static class UCombineSkinnedMgr
    {
        /// <summary>Makes, under root, one renderer holding the mother mesh and the subparts' meshes (their vertices follow the mother's bones).</summary>
        public static void CombineObject(Transform root, SkinnedMeshRenderer mother, List<SkinnedMeshRenderer> subs, Dictionary<string, List<VirtualVertexInfo_Bone>> virtualInfos)
        {
            var vertices = new List<Vector3>();
            var normals = new List<Vector3>();
            var triangles = new List<int>();
            var weights = new List<BoneWeight>();
            // The mother comes first, so its vertices start at index 0 and the subparts follow in
            // list order.
            foreach (var skin in new[] { mother }.Concat(subs ?? new List<SkinnedMeshRenderer>()))
            {
                if (skin == null || skin.sharedMesh == null)
                    continue;
                var mesh = skin.sharedMesh;
                // Each mesh's triangle indices are shifted by the number of vertices already
                // added: a second mesh after a 1000-vertex mother has its index 0 become 1000.
                int offset = vertices.Count;
                vertices.AddRange(mesh.vertices);
                var n = mesh.normals;
                // A mesh whose normal or weight count does not match its vertices gets zero-filled
                // entries, keeping all four arrays the same length.
                normals.AddRange(n.Length == mesh.vertexCount ? n : new Vector3[mesh.vertexCount]);
                triangles.AddRange(mesh.triangles.Select(t => t + offset));
                var w = mesh.boneWeights;
                // Subpart weights are kept as they are, so their bone indices are read against the
                // mother's bones and bind poses.
                weights.AddRange(w.Length == mesh.vertexCount ? w : new BoneWeight[mesh.vertexCount]);
            }
            var combined = new Mesh { name = mother.sharedMesh != null ? mother.sharedMesh.name : mother.name };
            combined.vertices = vertices.ToArray();
            combined.normals = normals.ToArray();
            combined.triangles = triangles.ToArray();
            combined.boneWeights = weights.ToArray();
            if (mother.sharedMesh != null)
                combined.bindposes = mother.sharedMesh.bindposes;
            var go = new GameObject(mother.name);
            go.transform.SetParent(root, false);
            var renderer = go.AddComponent<SkinnedMeshRenderer>();
            renderer.sharedMesh = combined;
            renderer.bones = mother.bones;
            renderer.rootBone = mother.rootBone;
            // Materials follow in the same order as the meshes, mother first, though all triangles
            // go into a single submesh.
            renderer.sharedMaterials = mother.sharedMaterials.Concat((subs ?? new List<SkinnedMeshRenderer>()).SelectMany(s => s.sharedMaterials)).ToArray();
        }

        /// <summary>The combined renderer under obj, with the blend shapes added (deltas shorter than the mesh are padded).</summary>
        public static SkinnedMeshRenderer CombineBSInfos(GameObject obj, List<SubpartBSInfo> infos)
        {
            // Takes the last renderer found under obj, so it expects the combined renderer to be
            // the last in hierarchy order.
            var renderer = obj.GetComponentsInChildren<SkinnedMeshRenderer>().LastOrDefault();
            if (renderer == null || renderer.sharedMesh == null)
                return renderer;
            int count = renderer.sharedMesh.vertexCount;
            foreach (var info in infos ?? new List<SubpartBSInfo>())
                renderer.sharedMesh.AddBlendShapeFrame(info.ByteName, 100f, Pad(info.DeltaVertices, count), Pad(info.DeltaNormals, count), Pad(info.DeltaTagents, count));
            return renderer;
        }

        static Vector3[] Pad(Vector3[] deltas, int count)
        {
            var result = new Vector3[count];
            if (deltas != null)
                Array.Copy(deltas, result, Math.Min(count, deltas.Length));
            return result;
        }
    }

    /// <summary>Which loaded-asset table a load request's result is counted in.</summary>
    public enum EMMagageDIctType
    {
        Role,
        SceneItem,
    }

    /// <summary>A request to load a colour mask (a bundle holding the mask texture and its areas' JSON).</summary>
    public class TexMaskLoadRequest
    {
        public ResId Resid;
        public bool IsCache;
        public Action<TexMaskLoadResult> Succeeded;
        public Action<string> Failed;
        public EMMagageDIctType managetype;
        public string Style = "";
        public int Lod;

        public TexMaskLoadRequest(ResId resid, bool isCache, Action<TexMaskLoadResult> succeeded, Action<string> failed)
        {
            Resid = resid;
            IsCache = isCache;
            Succeeded = succeeded;
            Failed = failed;
        }
    }

    /// <summary>Loads requested assets through the resource manager (fetched first when not held locally).</summary>
    public class MultiLoaderComponent
    {
        /// <summary>
        /// Created with the class and shared by all callers through GetInstance.
        /// </summary>
        static readonly MultiLoaderComponent s_Instance = new MultiLoaderComponent();

        public static MultiLoaderComponent GetInstance()
        {
            return s_Instance;
        }

        public void LoadAssetAsync(TexMaskLoadRequest request)
        {
            // First LoadResByGuid makes the resource available; only on success is the asset
            // loaded and sorted into texture and mask data.
            HDModuleHandle.ResMgr.LoadResByGuid(request.Resid, request.Style, request.Lod, r =>
            {
                if (!string.IsNullOrEmpty(r.error))
                {
                    if (request.Failed != null)
                        request.Failed(r.error);
                    return;
                }
                ResourceFactory.LoadAsset(request.Resid, (id, style, lod, objs) =>
                {
                    var result = new TexMaskLoadResult { Resid = request.Resid, lodlevel = lod };
                    // If the bundle holds several textures or text assets, the last of each wins.
                    foreach (var o in objs ?? new object[0])
                    {
                        var tex = o as Texture2D;
                        var text = o as TextAsset;
                        if (tex != null)
                            result.texinst = tex;
                        else if (text != null)
                            result.MaskAreaInfo = JsonMapper.ToObject<AreaMaskInfo>(text.text);
                    }
                    // A bundle with area data but no texture counts as a failure.
                    if (result.texinst == null)
                    {
                        if (request.Failed != null)
                            request.Failed("no colour mask in " + request.Resid.GetidInfoforPrint());
                        return;
                    }
                    if (request.Succeeded != null)
                        request.Succeeded(result);
                }, request.IsCache, request.Style, request.Lod);
            });
        }
    }
}
