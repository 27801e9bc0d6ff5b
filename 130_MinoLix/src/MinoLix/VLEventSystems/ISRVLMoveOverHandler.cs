/*
 * Global-family move-over callback that receives SRVLCustomEventData. It is not part of the PC
 * family.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLMoveOverHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnMoveOver(SRVLCustomEventData pointerEventData);
    }
}
