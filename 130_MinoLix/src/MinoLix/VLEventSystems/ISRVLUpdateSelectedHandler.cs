/*
 * PC-family update-selected callback, alongside the select and deselect handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLUpdateSelectedHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnUpdateSelected(SRVLCustomEventData eventData);
    }
}
