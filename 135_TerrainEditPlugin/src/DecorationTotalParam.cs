/*
 * Plain data record pairing a decoration's guid and name with an integer total.
 */
using UnityEngine;
using VoxelTerrainCore;
using TerrainCommon.Data;

namespace TerrainEditPlugin
{
    public class DecorationTotalParam
    {
        public string decGuid;
        public string decName;
        public int decTotal;
    }
}
