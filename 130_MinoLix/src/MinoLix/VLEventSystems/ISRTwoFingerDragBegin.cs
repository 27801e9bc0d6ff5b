/*
 * Begin callback for two-finger drags. Implementers are both gesture handlers and global handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTwoFingerDragBegin : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTwoFingerDragBegin(SRVLCustomEventData eventData);
    }
}
