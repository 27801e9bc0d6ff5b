using UnityEngine;


using VoxelTerrainCore.Ceto.Common.Collections.ObjectModel;
using VoxelTerrainCore.Ceto.Common.Unity;

namespace VoxelTerrainCore.Ceto
{
    /** The kind of query made against the water. */
    public enum QUERY_MODE
    {
        /// <summary>
        /// POSITION is 0 and is the default query kind.
        /// </summary>
        POSITION = 0,
        DISPLACEMENT,
        CLIP_TEST
    }
}
