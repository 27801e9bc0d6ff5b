/*
 * Declares OnFingerStationaryEnd, which takes SRVLCustomEventData, for a handler that is also both
 * handler types.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerStationaryEnd : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerStationaryEnd(SRVLCustomEventData pointerEventData);
    }
}
