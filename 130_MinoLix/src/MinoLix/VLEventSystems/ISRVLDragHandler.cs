/*
 * PC-family per-step drag callback, sitting between OnBeginDrag and OnEndDrag.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLDragHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnDrag(SRVLCustomEventData eventData);
    }
}
