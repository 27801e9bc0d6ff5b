/*
 * Declares OnFingerDragMove, which takes SRVLCustomEventData, for a handler that is also both
 * handler types.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerDragMove : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerDragMove(SRVLCustomEventData pointerEventData);
    }
}
