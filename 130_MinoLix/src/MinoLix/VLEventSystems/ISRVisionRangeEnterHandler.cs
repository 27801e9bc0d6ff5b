/*
 * Vision-range enter callback in the VR ray family, paired with ISRVisionRangeExitHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVisionRangeEnterHandler : ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVisionRangeEnter(SRVLCustomEventData eventData);
    }
}
