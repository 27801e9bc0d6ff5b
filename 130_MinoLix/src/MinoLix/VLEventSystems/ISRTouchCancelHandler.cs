/*
 * Declares OnTouchCancel, taking SRVLCustomEventData, on a handler combining both event-system
 * handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISRTouchCancelHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTouchCancel(SRVLCustomEventData eventData);
    }
}
