/*
 * VR gaze potential-drag callback. Unlike the ray and trigger versions, its method name keeps the
 * Handler suffix.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRGazeInitializePotentialDragHandler : ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRGazeInitializePotentialDragHandler(SRVLCustomEventData eventData);
    }
}
