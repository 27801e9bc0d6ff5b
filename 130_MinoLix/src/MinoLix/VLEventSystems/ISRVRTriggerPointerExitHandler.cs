/*
 * VR trigger pointer-exit callback, paired with OnVRTriggerPointerEnter.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerPointerExitHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerPointerExit(SRVLCustomEventData eventData);
    }
}
