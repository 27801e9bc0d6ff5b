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
        RaycasterCollider
    }
}
