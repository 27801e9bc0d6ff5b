/*
 * Holds one sample: a Quaternion rotation paired with a float time, with no behaviour of its own.
 */
using SRInputDeviceLib;
using SRInputPerformanceLib;
using UnityEngine;
using System.Timers;
using SRPerformance.Core;
using MinoLix.Manager;

namespace SRSpeedInteractiveLib
{
    struct RotateSpeedDataGroup
    {
        public Quaternion rotateValue;
        public float Time;
    }
}
