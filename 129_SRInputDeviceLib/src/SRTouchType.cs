/*
 * Kind of touch source: direct, indirect or stylus.
 */
using UnityEngine;

namespace SRInputDeviceLib
{
    public enum SRTouchType
    {
        Direct,
        Indirect,
        Stylus
    }
}
