/*
 * Declares OnPinchMove with SRVLCustomEventData for handlers of both base handler interfaces.
 */
namespace MinoLix.VLEventSystems
{
    public interface ISRGlobalGesturePinchMove : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnPinchMove(SRVLCustomEventData pointerEventData);
    }
}
