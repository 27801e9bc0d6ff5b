/*
 * Declares OnGestureChange with SRVLCustomEventData for handlers of both base handler interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRTouchGestureChangeHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnGestureChange(SRVLCustomEventData eventData);
    }
}
