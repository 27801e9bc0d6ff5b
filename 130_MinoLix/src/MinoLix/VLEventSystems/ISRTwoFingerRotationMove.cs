/*
 * Move callback of the two-finger rotation trio. Its base list matches that of the begin and end
 * rotation handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRTwoFingerRotationMove : ISRGestureEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler
    {
        void OnTwoFingerRotationMove(SRVLCustomEventData eventData);
    }
}
