// Part of the Unity engine stand-in: a mesh in a Resources folder (NAME.mesh, in the stand-in's mesh text format of
// MeshMaterialAssets) loads through Resources.Load<Mesh>("NAME").
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed partial class Mesh
    {
        internal static Object FromResourceFile(string file)
        {
            if (Path.GetExtension(file).ToLowerInvariant() != ".mesh") return null;
            return MeshMaterialAssets.FromBundle(file, File.ReadAllBytes(file), typeof(Mesh), new Dictionary<string, Object>());
        }
    }
}
