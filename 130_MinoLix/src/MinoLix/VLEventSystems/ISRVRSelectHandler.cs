/*
 * VR ray select callback. ISRVRGazeSelectHandler declares the same OnVRSelect signature.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRSelectHandler : ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRSelect(SRVLCustomEventData eventData);
    }
}
