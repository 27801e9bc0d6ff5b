/*
 * VR trigger potential-drag callback, one of the trigger family's drag handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerInitializePotentialDragHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerInitializePotentialDrag(SRVLCustomEventData eventData);
    }
}
