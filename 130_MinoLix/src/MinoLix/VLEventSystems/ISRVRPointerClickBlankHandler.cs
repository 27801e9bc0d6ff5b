/*
 * VR ray blank-click callback, separate from ISRVRPointerClickHandler's OnVRPointerClick.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRPointerClickBlankHandler : ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRPointerClickBlank(SRVLCustomEventData eventData);
    }
}
