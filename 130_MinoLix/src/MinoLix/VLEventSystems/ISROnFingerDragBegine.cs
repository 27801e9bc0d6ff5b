/*
 * Declares OnFingerDragBegin, which takes SRVLCustomEventData, for a handler that is also both
 * handler types.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerDragBegine : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerDragBegin(SRVLCustomEventData pointerEventData);
    }
}
