/*
 * PC-family deselect callback, counterpart of ISRVLSelectHandler's OnSelect.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLDeselectHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnDeselect(SRVLCustomEventData eventData);
    }
}
