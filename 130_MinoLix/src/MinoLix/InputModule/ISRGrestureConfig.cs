/*
 * Declares settable gesture settings: drag threshold, multi-touch select, enable flag,
 * touch-cancel time and pinch minimum dot.
 */
namespace MinoLix.InputModule
{
    public interface ISRGrestureConfig
    {
        int GestureDragThreshold { get; set; }
        bool MultiTouchSelect { get; set; }
        bool GestureEnable { get; set; }
        float TouchCancelTime { get; set; }
        float PinchMinDot { get; set; }
    }
}
