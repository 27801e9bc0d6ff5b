/*
 * Declares an updatable contract with a settable PointerOverLayers value and a pointer-over-object
 * check by pointer id.
 */
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    public interface ISRGestureEventDataManager
    {
        void Update();
        int PointerOverLayers { get; set; }
        bool IsPointerOverGameObject(int pointerId);
    }
}
