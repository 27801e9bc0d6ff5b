using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Targets a ray method tests: UI graphics, 3D or 2D physics, ranges, colliders or FariyGUI.
    /// </summary>
    public enum SRRaycastMethodMode
    {
        Pointer3DGraphic,
        Physics,
        Physics2D,
        Pointer2DGraphic,
        RangeSpace,
        Collider,
        FariyGUI,
    }   
}
