/*
 * Touch-up callback, counterpart of ISRTouchDownHandler. It belongs to the touch family only.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchUpHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnTouchUp(SRVLCustomEventData eventData);
    }
}
