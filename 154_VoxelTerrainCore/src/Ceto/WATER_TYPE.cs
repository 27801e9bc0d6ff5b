using UnityEngine;
using VoxelTerrainCore.Ceto.Common.Containers;
using VoxelTerrainCore.Ceto.Common.Unity;

namespace VoxelTerrainCore.Ceto
{          
    /** The type of water the material will applied to. */
    public enum WATER_TYPE
    {
        /// <summary>
        /// The values are implicit: OCEAN is 0 and AREAWATER is 1, so reordering them swaps their
        /// numbers.
        /// </summary>
        OCEAN,          /**< The water material will be applied to an ocean */
        AREAWATER       /**< The water material will be applied to an area water */
    }

    /* namespace VoxelTerrainCore.Ceto */
}
