using UnityEngine;

namespace VoxelTerrainCore.AutoCreateTerrain
{
    /// <summary>
    /// A height map made from a grid of elevations in metres (a RAW file's or the maps service's): realSize is the
    /// area's width, its elevation range (y) and depth; heights are kept as 0..1 of the range above minElevation.
    /// </summary>
    public class ElevationMatrixHeightMap : HeightMap
    {
        public ElevationMatrixHeightMap(float[,] elevations, Vector3 realSize, float minElevation)
        {
            this.realSize = realSize;
            this.minElevation = minElevation;
            maxElevation = minElevation + realSize.y;
            int width = elevations.GetLength(0), depth = elevations.GetLength(1);
            heights = new float[width, depth];
            for (int x = 0; x < width; x++)
                for (int z = 0; z < depth; z++)
                    heights[x, z] = realSize.y > 0 ? Mathf.Clamp01((elevations[x, z] - minElevation) / realSize.y) : 0f;
        }
    }
}
