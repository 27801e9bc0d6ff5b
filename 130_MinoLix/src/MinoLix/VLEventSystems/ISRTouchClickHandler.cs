/*
 * Touch click callback. Its base list holds the touch marker but not the global one.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchClickHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnTouchClick(SRVLCustomEventData eventData);
    }
}
