/*
 * Declares OnPinchBegin, which takes SRVLCustomEventData, for a handler that is also both
 * event-system handler types.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalGesturePinchBegin : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnPinchBegin(SRVLCustomEventData pointerEventData);
    }
}
