/*
 * VR trigger drop callback that receives SRVLCustomEventData.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerDropHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerDrop(SRVLCustomEventData eventData);
    }
}
