/*
 * Declares OnDragMove with SRVLCustomEventData for handlers of both base handler interfaces.
 */
namespace MinoLix.VLEventSystems
{
    public interface ISRGlobalGestureDragMove : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnDragMove(SRVLCustomEventData pointerEventData);
    }
}
