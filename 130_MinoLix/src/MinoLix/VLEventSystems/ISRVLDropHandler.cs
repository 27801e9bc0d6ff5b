/*
 * PC-family drop callback that receives the drop's SRVLCustomEventData.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLDropHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnDrop(SRVLCustomEventData eventData);
    }
}
