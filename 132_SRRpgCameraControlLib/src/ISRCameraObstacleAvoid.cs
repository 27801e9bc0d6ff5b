/*
 * Camera action whose only added setting is an integer layerMask.
 */
using UnityEngine;

namespace SRRpgCameraControlLib
{
    public interface ISRCameraObstacleAvoid : ISRCameraAction
    {
        int layerMask { get; set; }
    }
}
