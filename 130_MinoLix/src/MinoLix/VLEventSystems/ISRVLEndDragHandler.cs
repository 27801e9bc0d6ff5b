/*
 * PC-family drag-end callback, closing the sequence that ISRVLBeginDragHandler opens.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLEndDragHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnEndDrag(SRVLCustomEventData eventData);
    }
}
