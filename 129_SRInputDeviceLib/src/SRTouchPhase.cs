/*
 * Touch stages with explicit values 0 to 4, Began through Canceled.
 */
using UnityEngine;

namespace SRInputDeviceLib
{
    public enum SRTouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }
}
