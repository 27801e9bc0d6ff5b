/*
 * Move step of the combined-drag trio, called with SRVLCustomEventData. Implementers are marked as
 * gesture and global handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRCombineDragMove : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnCombineDragMove(SRVLCustomEventData eventData);
    }
}
