/*
 * Move callback of the two-finger pinch trio, called with SRVLCustomEventData. Implementers are
 * gesture and global handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTwoFingerPinchMove : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTwoFingerPinchMove(SRVLCustomEventData eventData);
    }
}
