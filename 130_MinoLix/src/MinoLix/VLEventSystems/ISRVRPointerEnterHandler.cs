/*
 * VR ray pointer-enter callback, paired with ISRVRPointerExitHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRPointerEnterHandler : ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRPointerEnter(SRVLCustomEventData eventData);
    }
}
