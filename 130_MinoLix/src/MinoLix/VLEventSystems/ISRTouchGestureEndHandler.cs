/*
 * Declares OnGestureEnd, taking SRVLCustomEventData, on a handler combining both event-system
 * handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISRTouchGestureEndHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnGestureEnd(SRVLCustomEventData eventData);
    }
}
