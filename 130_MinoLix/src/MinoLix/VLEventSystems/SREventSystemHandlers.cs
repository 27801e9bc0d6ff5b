using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    // The base interfaces of the handler files beside this one. Every SR handler is an engine event handler too
    // (SRVLExecuteEvents passes SR handler types where IEventSystemHandler is asked for); the others only say
    // which input a handler listens to: the PC pointer, a VR ray, a VR controller's trigger collider, the gaze,
    // the touch screen, a touch gesture, or a global broadcast (SRGlobalExecuteEvents keeps a list of those).
    public interface ISRVLEventSystemHandler : IEventSystemHandler { }
    public interface ISRPCEventSystemHandler : ISRVLEventSystemHandler { }
    public interface ISRVRRayEventSystemHandler : ISRVLEventSystemHandler { }
    public interface ISRVRTriggerEventSystemHandler : ISRVLEventSystemHandler { }
    public interface ISRVRGazeEventSystemHandler : ISRVLEventSystemHandler { }
    public interface ISRTouchEventSystemHandler : ISRVLEventSystemHandler { }
    public interface ISRGestureEventSystemHandler : ISRVLEventSystemHandler { }
    public interface ISRGlobalEventSystemHandler : ISRVLEventSystemHandler { }
}
