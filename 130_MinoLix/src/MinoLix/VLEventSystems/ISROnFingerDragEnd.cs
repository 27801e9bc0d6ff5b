/*
 * Declares OnFingerDragEnd, taking SRVLCustomEventData, on a handler combining both event-system
 * handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerDragEnd : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerDragEnd(SRVLCustomEventData pointerEventData);
    }
}
