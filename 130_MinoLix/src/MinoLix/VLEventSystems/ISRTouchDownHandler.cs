/*
 * Touch-down callback. It is touch-family only and lacks the global marker that the touch drag
 * handlers carry.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTouchDownHandler : ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnTouchDown(SRVLCustomEventData eventData);
    }
}
