/*
 * Declares OnRotationMove with SRVLCustomEventData for handlers of both base interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalGestureRotationMove : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnRotationMove(SRVLCustomEventData pointerEventData);
    }
}
