/*
 * Declares OnTwoFingerSwipe with SRVLCustomEventData for handlers of both base interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalTwoFingerSwipe : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTwoFingerSwipe(SRVLCustomEventData pointerEventData);
    }
}
