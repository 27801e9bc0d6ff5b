/*
 * Declares OnGestureStart with SRVLCustomEventData for handlers of both base handler interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRTouchGestureStartHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnGestureStart(SRVLCustomEventData eventData);
    }
}
