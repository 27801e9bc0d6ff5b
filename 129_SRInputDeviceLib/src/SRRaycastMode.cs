using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Raycaster kinds: 3D, screen, range or collider.
    /// </summary>
    public enum SRRaycastMode
    {
        Raycaster3D,
        RaycasterScreen,
        RaycasterRange,
        RaycasterCollider,

        // The names the device plug-ins and the event system ask for; SRRaycasterFactory builds each as one of the four
        // kinds above (a pointer along the object's forward, the screen point, the view range, or the touching colliders).
        MODE3D, MODE3D_RAY, MODE2D_SCREENPOS,
        COLLIDER, UGUI,
        Single, Doublestrike2D, Normal, Laser,
        SRRaycastMode_UI, SRRaycastMode_Game3D,
        RAYCAST_POINT, RAYCAST_CONTROLLER, SRNormal, SRParabolaRaycaster,
        Pointer, AfterInput, VisionRange, Manual
    }
}
