/*
 * Touch-exit callback, paired with ISRTouchEnterHandler. It belongs to the touch family only and
 * has no global marker.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchExitHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnTouchExit(SRVLCustomEventData eventData);
    }
}
