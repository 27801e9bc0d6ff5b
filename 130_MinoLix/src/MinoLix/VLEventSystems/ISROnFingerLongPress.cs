/*
 * Declares OnFingerLongPress, which takes SRVLCustomEventData, for a handler that is also both
 * handler types.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerLongPress : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerLongPress(SRVLCustomEventData pointerEventData);
    }
}
