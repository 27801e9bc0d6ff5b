/*
 * Declares OnTwoFingerDragEnd, which takes SRVLCustomEventData, for a handler that is also both
 * handler types.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISRGlobalTwoFingerDragEnd : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTwoFingerDragEnd(SRVLCustomEventData pointerEventData);
    }
}
