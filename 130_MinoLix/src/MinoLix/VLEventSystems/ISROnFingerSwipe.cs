/*
 * Declares OnFingerSwipe, which takes SRVLCustomEventData, for a handler that is also both
 * event-system handler types.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerSwipe : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerSwipe(SRVLCustomEventData pointerEventData);
    }
}
