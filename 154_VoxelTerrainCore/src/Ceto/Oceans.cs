using UnityEngine;
using VoxelTerrainCore.Ceto.Common.Containers;
using VoxelTerrainCore.Ceto.Common.Unity;

namespace VoxelTerrainCore.Ceto
{
    /** The detail of the grid mesh to use. */
    public enum MESH_RESOLUTION
    {
        /// <summary>
        /// The implicit values run from 0 to 4, so LOW is what a zeroed field selects.
        /// </summary>
        LOW = 0,
        MEDIUM,
        HIGH,
        ULTRA,
        EXTREME
    }

    /** The number of grid groups to use. */
    public enum GRID_GROUPS
    {
        /// <summary>
        /// SINGLE is 0, so a default grid uses one mesh.
        /// </summary>
        SINGLE = 0,      /**< The grid is made from a single grid mesh. */
        LOW,
        MEDIUM,
        HIGH,
        EXTREME
    }

    /** How the depth of the water is obtained. */
    public enum DEPTH_MODE
    {
        /// <summary>
        /// A zeroed field selects the ocean depth pass rather than the depth buffer.
        /// </summary>
        USE_OCEAN_DEPTH_PASS = 0,
        USE_DEPTH_BUFFER
    }

    /** The inscatter falloff mode. */
    public enum INSCATTER_MODE
    {
        LINEAR = 0,
        EXP,
        EXP2
    }

    /** Whether the water is rendered from above only or from above and below. */
    public enum UNDERWATER_MODE
    {
        ABOVE_ONLY = 0,
        ABOVE_AND_BELOW
    }

    /* namespace VoxelTerrainCore.Ceto */
}
