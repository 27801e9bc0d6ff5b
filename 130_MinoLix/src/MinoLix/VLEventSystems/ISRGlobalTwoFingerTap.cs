/*
 * Declares OnTwoFingerTap with SRVLCustomEventData for handlers of both base interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalTwoFingerTap : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTwoFingerTap(SRVLCustomEventData pointerEventData);
    }
}
