/*
 * End callback of the two-finger drag trio, receiving SRVLCustomEventData. It carries the gesture
 * and global markers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTwoFingerDragEnd : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTwoFingerDragEnd(SRVLCustomEventData eventData);
    }
}
