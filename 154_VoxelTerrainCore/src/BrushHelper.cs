/*
 * Picks 0, 90, 180 or 270 degrees, each equally likely, since the integer Random.Range excludes
 * its upper bound.
 */
using UnityEngine;

namespace VoxelTerrainCore
{
    public class BrushHelper {
        private static readonly float[] ROTATION_ANGLES = new float[] {0, 90, 180, 270};
        public static float GetRandomEronsionAngle()
        {
            return ROTATION_ANGLES[Random.Range(0, ROTATION_ANGLES.Length)];
        }
    }
}
