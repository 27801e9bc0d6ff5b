namespace SRInputEventSystemLib
{
    public enum SREventTriggerType
    {
        Ray = 1,
        Trigger = 2,
        Mouse = 4,
        Gaze = 8,
        Touch = 16,
        /// <summary>
        /// The object takes a press (a touch going down makes its response chain active).
        /// </summary>
        OnDown = 32,
        /// <summary>
        /// Combined bits: Touch 16 + Mouse 4 + Trigger 2 = 22. All sets bits 1 through 16, so 31.
        /// </summary>
        TriggerSolution = 22,
        All = 31,
        /// <summary>
        /// Combined bits: Mouse 4 + Touch 16 = 20 (an object dragged by the mouse or a finger; 131's move
        /// manipulates keep the VR ray module on while one is dragged).
        /// </summary>
        DragOrTouch = 20
    }
}
