/*
 * Declares OnLongPress with SRVLCustomEventData for handlers of both base handler interfaces.
 */
namespace MinoLix.VLEventSystems
{

    public interface ISRGlobalGestureLongPress : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler
    {
        void OnLongPress(SRVLCustomEventData pointerEventData);
    }
}
