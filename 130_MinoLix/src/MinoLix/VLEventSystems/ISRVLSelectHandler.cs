/*
 * PC-family select callback, paired with ISRVLDeselectHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLSelectHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnSelect(SRVLCustomEventData eventData);
    }
}
