/*
 * Declares terrain-generation value types: a binding direction, a texture render mode, and a
 * normal paired with two ratios.
 */
using UnityEngine;

namespace VoxelTerrainCore.AutoCreateTerrain
{
    public enum BindToward
    {
        None = 0,
        East = 1,
        West = 2,
        South = 3,
        North = 4,
    }
    public enum TextureRenderType
    {
        Blend = 0,
        RandomDistribute = 1,
    }
    struct Tuple
    {
        public Vector3 Normal;
        public float Ratio1;
        public float Ratio2;
    }
}
