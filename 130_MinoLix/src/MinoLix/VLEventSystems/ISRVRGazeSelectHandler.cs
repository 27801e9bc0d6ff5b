/*
 * VR gaze select callback named OnVRSelect, with the same signature as in ISRVRSelectHandler. A
 * class that implements both interfaces therefore shares one method for them unless one is
 * implemented explicitly.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRGazeSelectHandler : ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRSelect(SRVLCustomEventData eventData);
    }
}
