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

        // The names the device plug-ins add methods under; SRRaycastMethodContainer runs each as one of the targets above.
        NONE_PHYSICS, _3D_NORMAL, _2D_SCREENPOS,
        CENTER, GRAPHIC, SURRUND,
        UGUI, _3DGeometry, Scene2D, Multiple,
        OnButtonUp,
        RAYCASTMETHOD_UI, RAYCASTMETHOD_COLLIDER3D, RAYCASTMETHOD_CHANNEL, SRParabola
    }   
}
