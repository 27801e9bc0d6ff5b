/*
 * Declares OnSwipe with SRVLCustomEventData for handlers of both base handler interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalGestureSwipe : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnSwipe(SRVLCustomEventData pointerEventData);
    }
}
