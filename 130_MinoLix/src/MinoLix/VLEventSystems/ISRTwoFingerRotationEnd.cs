/*
 * End callback of the two-finger rotation trio, taking SRVLCustomEventData. It carries the gesture
 * and global handler markers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTwoFingerRotationEnd : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTwoFingerRotationEnd(SRVLCustomEventData eventData);
    }
}
