/*
 * Begin callback of the two-finger pinch trio. Implementers count as both gesture handlers and
 * global handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTwoFingerPinchBegin : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTwoFingerPinchBegin(SRVLCustomEventData eventData);
    }
}
