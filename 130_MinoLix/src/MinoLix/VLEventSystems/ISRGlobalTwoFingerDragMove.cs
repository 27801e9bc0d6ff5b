/*
 * Declares OnTwoFingerDragMove, which takes SRVLCustomEventData, for a handler that is also both
 * handler types.
 */
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISRGlobalTwoFingerDragMove : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTwoFingerDragMove(SRVLCustomEventData pointerEventData);
    }
}
