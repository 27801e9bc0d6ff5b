/*
 * Declares OnDragBegin, which takes SRVLCustomEventData, for a handler that is also both
 * event-system handler types.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalGestureDragBegine : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnDragBegin(SRVLCustomEventData pointerEventData);
    }
}
