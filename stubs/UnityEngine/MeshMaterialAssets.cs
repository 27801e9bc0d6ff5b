// Part of the Unity engine stand-in: meshes (.mesh) and materials (.mat) in a bundle, in a small text format of the
// stand-in's own, one "key: value" a line (a prefab's sharedMesh / sharedMaterials fields name them):
//   .mesh  vertices: x,y,z; x,y,z; ...   normals: (same)   triangles: 0,1,2,...
//          boneWeights: i0,i1,i2,i3,w0,w1,w2,w3; ...        (one a vertex)
//   .mat   shader: Shader/Name   and any "_Property: value" (a colour r,g,b,a or a number)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    internal static class MeshMaterialAssets
    {
        internal static Type TypeOf(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return ext == ".mesh" ? typeof(Mesh) : ext == ".mat" ? typeof(Material) : null;
        }

        /// <summary>
        /// Unity stores a bundle's meshes and materials as serialized binary objects. Here, a key
        /// ending in .mesh or .mat is parsed from the text format above instead. Any other key, or
        /// a requested type that the parsed asset can't be assigned to, gives null.
        /// </summary>
        internal static Object FromBundle(string key, byte[] data, Type type, Dictionary<string, Object> loaded)
        {
            Type assetType = TypeOf(key);
            if (assetType == null || !type.IsAssignableFrom(assetType)) return null;
            Object o;
            if (loaded.TryGetValue(key, out o) && o) return o;
            var lines = Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Split(new[] { ':' }, 2)).Where(p => p.Length == 2)
                .Select(p => new KeyValuePair<string, string>(p[0].Trim(), p[1].Trim())).ToList();
            o = assetType == typeof(Mesh) ? (Object)ReadMesh(lines) : ReadMaterial(lines);
            o.name = Path.GetFileNameWithoutExtension(key);
            loaded[key] = o;
            return o;
        }

        static float[] Numbers(string text)
        {
            return text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        static IEnumerable<float[]> Items(string text)
        {
            return text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(Numbers).Where(n => n.Length > 0);
        }

        static Mesh ReadMesh(List<KeyValuePair<string, string>> lines)
        {
            var mesh = new Mesh();
            foreach (var line in lines)
            {
                switch (line.Key)
                {
                    case "vertices": mesh.vertices = Items(line.Value).Select(n => new Vector3(n[0], n[1], n[2])).ToArray(); break;
                    case "normals": mesh.normals = Items(line.Value).Select(n => new Vector3(n[0], n[1], n[2])).ToArray(); break;
                    case "triangles": mesh.triangles = Numbers(line.Value).Select(f => (int)f).ToArray(); break;
                    case "boneWeights":
                        mesh.boneWeights = Items(line.Value).Select(n => new BoneWeight
                        {
                            boneIndex0 = (int)n[0], boneIndex1 = (int)n[1], boneIndex2 = (int)n[2], boneIndex3 = (int)n[3],
                            weight0 = n[4], weight1 = n[5], weight2 = n[6], weight3 = n[7]
                        }).ToArray();
                        break;
                }
            }
            return mesh;
        }

        static Material ReadMaterial(List<KeyValuePair<string, string>> lines)
        {
            var shaderLine = lines.FirstOrDefault(l => l.Key == "shader");
            var mat = new Material(Shader.Find(shaderLine.Value ?? "Standard"));
            foreach (var line in lines.Where(l => l.Key.StartsWith("_")))
            {
                var n = Numbers(line.Value);
                if (n.Length >= 3) mat.SetColor(line.Key, new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f));
                else if (n.Length == 1) mat.SetFloat(line.Key, n[0]);
            }
            return mat;
        }
    }
}
