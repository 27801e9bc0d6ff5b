/*
 * Declares OnTouchMove with SRVLCustomEventData for handlers of both base handler interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRTouchMoveHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTouchMove(SRVLCustomEventData eventData);
    }
}
