/*
 * Touch callback for a blank click. It belongs to the touch family only and is not a global
 * handler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchClickBlankHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnTouchClickBlank(SRVLCustomEventData eventData);
    }
}
