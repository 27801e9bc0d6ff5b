/*
 * VR trigger pointer-enter callback, paired with ISRVRTriggerPointerExitHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerPointerEnterHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerPointerEnter(SRVLCustomEventData eventData);
    }
}
