/*
 * Holds the scale range and placement direction shared by decoration placement parameters, copying
 * the three constructor arguments into public fields.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace TerrainEditPlugin
{
    public class DecorationDirectionAndScale
    {
        public float scaleMin;
        public float scaleMax;
        public PlaceDirection placeDir;

        public DecorationDirectionAndScale(float _scaleMin, float _scaleMax, PlaceDirection _placeDir)
        {
            scaleMin = _scaleMin;
            scaleMax = _scaleMax;
            placeDir = _placeDir;
        }
    }
}
