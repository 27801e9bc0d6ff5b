/*
 * VR ray pointer click callback. Blank clicks have ISRVRPointerClickBlankHandler instead.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRPointerClickHandler : ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRPointerClick(SRVLCustomEventData eventData);
    }
}
