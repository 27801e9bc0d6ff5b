/*
 * PC-family callback for potential drag initialisation, one of the ISRVL drag handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLInitializePotentialDragHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnInitializePotentialDrag(SRVLCustomEventData eventData);
    }
}
