/*
 * End callback of the three-finger drag trio. Like its begin and move siblings, it takes
 * SRVLCustomEventData.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRThreeFingerDragEnd : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnThreeFingerDragEnd(SRVLCustomEventData eventData);
    }
}
