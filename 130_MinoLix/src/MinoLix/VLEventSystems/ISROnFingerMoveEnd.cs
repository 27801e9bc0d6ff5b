/*
 * Declares OnFingerMoveEnd, which takes SRVLCustomEventData, for a handler that is also both
 * handler types.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerMoveEnd : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerMoveEnd(SRVLCustomEventData pointerEventData);
    }
}
