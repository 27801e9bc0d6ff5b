/*
 * End step of the combined-drag callbacks, which receive SRVLCustomEventData. Implementers are
 * marked as gesture and global handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRCombineDragEnd : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnCombineDragEnd(SRVLCustomEventData eventData);
    }
}
