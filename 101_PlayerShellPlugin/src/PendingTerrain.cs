using UnityEngine;

// Until 154_VoxelTerrainCore builds (the terrain helper brings it in with 063): the one call 101 makes of it, with no
// terrain loaded (no height found). When 154 lands, delete this file and reference 154_VoxelTerrainCore.csproj.
namespace VoxelTerrainCore
{
    public class TerrainMgr
    {
        static readonly TerrainMgr s_Instance = new TerrainMgr();
        public static TerrainMgr Instance { get { return s_Instance; } }

        public bool TryGetMaxHeight(ref Vector3 highest)
        {
            return false;
        }
    }
}
