/*
 * Declares OnFingerTap, taking SRVLCustomEventData, on a handler combining both event-system
 * handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerTap : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerTap(SRVLCustomEventData pointerEventData);
    }
}
