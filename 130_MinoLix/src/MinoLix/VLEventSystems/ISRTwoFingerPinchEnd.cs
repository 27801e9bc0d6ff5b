/*
 * End callback of the two-finger pinch trio. It carries the same gesture and global markers as its
 * siblings.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTwoFingerPinchEnd : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTwoFingerPinchEnd(SRVLCustomEventData eventData);
    }
}
