/*
 * Declares OnRotationBegin with SRVLCustomEventData for handlers of both base interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalGestureRotationBegin : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnRotationBegin(SRVLCustomEventData pointerEventData);
    }
}
