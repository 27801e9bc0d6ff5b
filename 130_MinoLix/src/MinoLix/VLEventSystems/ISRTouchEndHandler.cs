/*
 * Declares OnTouchEnd with SRVLCustomEventData for handlers of both base handler interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRTouchEndHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnTouchEnd(SRVLCustomEventData eventData);
    }
}
