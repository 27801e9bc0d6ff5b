/*
 * Touch drag-start callback. Unlike the touch down, up and click handlers, it also carries the
 * global marker.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchBeginDragHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTouchBeginDrag(SRVLCustomEventData eventData);
    }
}
