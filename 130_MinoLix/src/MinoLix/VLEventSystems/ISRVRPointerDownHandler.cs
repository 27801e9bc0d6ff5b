/*
 * VR ray pointer-down callback, counterpart of ISRVRPointerUpHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRPointerDownHandler : ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRPointerDown(SRVLCustomEventData eventData);
    }
}
