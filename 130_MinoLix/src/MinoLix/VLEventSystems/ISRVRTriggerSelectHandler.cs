/*
 * VR trigger select callback. Unlike its trigger siblings, it takes Unity's BaseEventData rather
 * than SRVLCustomEventData.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerSelectHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerSelect(BaseEventData eventData);
    }
}
