/*
 * Declares OnTwoFingerLongPress with SRVLCustomEventData for handlers of both base interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalTwoFingerLongPress : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTwoFingerLongPress(SRVLCustomEventData pointerEventData);
    }
}
