/*
 * Declares OnFingerMoveBegin, which takes SRVLCustomEventData, for a handler that is also both
 * handler types.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerMoveBegin : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerMoveBegin(SRVLCustomEventData pointerEventData);
    }
}
