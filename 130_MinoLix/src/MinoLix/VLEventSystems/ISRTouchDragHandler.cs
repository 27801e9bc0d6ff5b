/*
 * Per-step touch drag callback. Like the begin-drag and end-drag handlers, it is also a global
 * handler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchDragHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTouchDrag(SRVLCustomEventData eventData);
    }
}
