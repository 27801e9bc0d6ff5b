/*
 * PC-family submit callback that receives SRVLCustomEventData.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLSubmitHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnSubmit(SRVLCustomEventData eventData);
    }
}
