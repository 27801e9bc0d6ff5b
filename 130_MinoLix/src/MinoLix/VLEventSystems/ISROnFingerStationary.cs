/*
 * Declares OnFingerStationary, taking SRVLCustomEventData, on a handler combining both
 * event-system handler interfaces.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerStationary : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerStationary(SRVLCustomEventData pointerEventData);
    }
}
