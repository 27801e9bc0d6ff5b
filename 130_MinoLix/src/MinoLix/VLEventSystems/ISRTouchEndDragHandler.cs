/*
 * Touch drag-end callback that closes the begin, drag and end sequence. It carries both the touch
 * and global markers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchEndDragHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTouchEndDrag(SRVLCustomEventData eventData);
    }
}
