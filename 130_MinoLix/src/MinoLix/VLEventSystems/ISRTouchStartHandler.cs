/*
 * Declares OnTouchStart, taking SRVLCustomEventData, on a handler combining both event-system
 * handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISRTouchStartHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTouchStart(SRVLCustomEventData eventData);
    }
}
