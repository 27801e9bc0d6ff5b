/*
 * VR ray pointer-exit callback, paired with OnVRPointerEnter.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRPointerExitHandler : ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRPointerExit(SRVLCustomEventData eventData);
    }
}
