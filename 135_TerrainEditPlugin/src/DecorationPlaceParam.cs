/*
 * Extends the shared scale range and placement direction with a position, so one object carries
 * every value needed to place a single decoration.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace TerrainEditPlugin
{
    public class DecorationPlaceParam : DecorationDirectionAndScale
    {
        // 位置
        public Vector3 position;

        // 放置方向
        // 缩放(min---max)
        public DecorationPlaceParam(float _scaleMin, float _scaleMax, PlaceDirection _placeDir, Vector3 _position)
            : base(_scaleMin, _scaleMax, _placeDir)
        {
            position = _position;
        }
    }
}
