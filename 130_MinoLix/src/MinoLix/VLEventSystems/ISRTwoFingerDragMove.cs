/*
 * Move callback of the two-finger drag trio. Its base list is the same gesture-and-global list as
 * the begin and end handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTwoFingerDragMove : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTwoFingerDragMove(SRVLCustomEventData eventData);
    }
}
