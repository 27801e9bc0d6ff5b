using UnityEngine;
using VoxelTerrainCore;

namespace Player3DPPlugin.Scripts
{
    /// <summary>
    /// The terrain's highest point that PlayerWarpper asks 154's TerrainMgr for (a member this version of 154 lacks): the
    /// highest vertex of the loaded terrain map's meshes; false with no terrain or no mesh.
    /// </summary>
    static class TerrainMaxHeight
    {
        public static bool TryGetMaxHeight(this TerrainMgr manager, ref Vector3 highest)
        {
            var map = TerrainMap.GetInstance();
            if (map == null) return false;
            bool found = false;
            foreach (var filter in map.GetComponentsInChildren<MeshFilter>())
            {
                if (filter.sharedMesh == null) continue;
                foreach (var vertex in filter.sharedMesh.vertices)
                {
                    var point = filter.transform.TransformPoint(vertex);
                    if (!found || point.y > highest.y) highest = point;
                    found = true;
                }
            }
            return found;
        }
    }
}
