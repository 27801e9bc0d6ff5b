/*
 * Declares OnDragEnd, taking SRVLCustomEventData, on a handler combining both event-system handler
 * interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISRGlobalGestureDragEnd : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnDragEnd(SRVLCustomEventData pointerEventData);
    }
}
