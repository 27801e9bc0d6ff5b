/*
 * Declares OnPinchEnd, taking SRVLCustomEventData, on a handler combining both event-system
 * handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISRGlobalGesturePinchEnd : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnPinchEnd(SRVLCustomEventData pointerEventData);
    }
}
