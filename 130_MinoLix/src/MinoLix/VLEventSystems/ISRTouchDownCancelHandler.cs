/*
 * Touch callback for a cancelled touch down. It belongs to the touch family only.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchDownCancelHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnTouchDownCancel(SRVLCustomEventData eventData);
    }
}
