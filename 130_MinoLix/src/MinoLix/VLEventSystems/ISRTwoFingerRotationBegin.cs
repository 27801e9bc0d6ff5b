/*
 * Begin callback of the two-finger rotation trio. Implementers carry both the gesture and global
 * markers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTwoFingerRotationBegin : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTwoFingerRotationBegin(SRVLCustomEventData eventData);
    }
}
