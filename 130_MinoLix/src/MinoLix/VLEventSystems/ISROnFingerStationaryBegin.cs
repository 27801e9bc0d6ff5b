/*
 * Declares OnFingerStationaryBegin with SRVLCustomEventData for handlers of both base interfaces.
 */
namespace MinoLix.VLEventSystems
{
    public interface ISROnFingerStationaryBegin : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnFingerStationaryBegin(SRVLCustomEventData pointerEventData);
    }
}
