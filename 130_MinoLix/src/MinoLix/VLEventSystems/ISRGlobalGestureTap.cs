/*
 * Declares OnTap, which takes SRVLCustomEventData, for a handler that is also both event-system
 * handler types.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalGestureTap : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTap(SRVLCustomEventData pointerEventData);
    }
}
