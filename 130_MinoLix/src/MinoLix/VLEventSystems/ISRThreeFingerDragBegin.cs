/*
 * Begin callback of the three-finger drag trio. Implementers are both gesture handlers and global
 * handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRThreeFingerDragBegin : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnThreeFingerDragBegin(SRVLCustomEventData eventData);
    }
}
