/*
 * Declares OnFingerUp, taking SRVLCustomEventData, on a handler combining both event-system
 * handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerUp : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerUp(SRVLCustomEventData pointerEventData);
    }
}
