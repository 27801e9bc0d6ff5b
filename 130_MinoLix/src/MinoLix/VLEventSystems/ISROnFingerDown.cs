/*
 * Declares OnFingerDown, taking SRVLCustomEventData, on a handler combining both event-system
 * handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerDown:  ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerDown(SRVLCustomEventData pointerEventData);
    }
}
