/*
 * PC-family drag-start callback, first of the ISRVL begin, drag and end drag handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLBeginDragHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnBeginDrag(SRVLCustomEventData eventData);
    }
}
