/*
 * Declares OnRotationEnd, taking SRVLCustomEventData, on a handler combining both event-system
 * handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISRGlobalGestureRotationEnd : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnRotationEnd(SRVLCustomEventData pointerEventData);
    }
}
