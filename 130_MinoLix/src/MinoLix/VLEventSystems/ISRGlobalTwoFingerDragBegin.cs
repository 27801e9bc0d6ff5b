/*
 * Declares OnTwoFingerDragBegin with SRVLCustomEventData for handlers of both base interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalTwoFingerDragBegin : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTwoFingerDragBegin(SRVLCustomEventData pointerEventData);
    }
}
