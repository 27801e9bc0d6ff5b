/*
 * VR gaze click callback. Its method is named OnVRGazeClick rather than following the PointerClick
 * naming.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRGazePointClickHandler : ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRGazeClick(SRVLCustomEventData eventData);
    }
}
