/*
 * Touch-enter callback, paired with ISRTouchExitHandler. It belongs to the touch family only.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchEnterHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnTouchEnter(SRVLCustomEventData eventData);
    }
}
