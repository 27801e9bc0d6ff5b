/*
 * Holds one sample: a Vector3 position paired with a float time, with no behaviour of its own.
 */
using MinoLix.Controller;
using MinoLix.Core;
using SRInputDeviceLib;
using SRInputPerformanceLib;
using SRPerformance.Core;
using UnityEngine;

namespace SRInputInteractiveLib
{
    struct MoveSpeedDataGroup
    {
        public Vector3 Position;
        public float Time;
    }
}
