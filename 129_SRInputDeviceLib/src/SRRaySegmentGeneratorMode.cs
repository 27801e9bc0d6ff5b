using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Ray shapes: straight, projected, or projectile arcs using velocity and gravity.
    /// </summary>
    public enum SRRaySegmentGeneratorMode
    {
        StraightLine,
        ProjectionLine,
        ProjectileLine,
        SingleSegment = StraightLine // the name the guide line compares a straight ray with
    }
}
