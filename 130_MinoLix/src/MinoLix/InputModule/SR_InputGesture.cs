using SRInputDeviceLib;

namespace MinoLix.InputModule
{
    /// <summary>
    /// Recognizer lifecycle, where Failed and Recognized are the end states.
    /// </summary>
    public enum GestureState
    {
        Ready = 0,
        InProgress = 1,
        Failed = 2,
        Recognized = 3
    }

    /// <summary>
    /// When should the recognizer be reset. 
    /// </summary>
    public enum GestureResetMode
    {
        /// <summary>
        /// When the touch sequence begins.
        /// </summary>
        StartOfTouchSequence,

        /// <summary>
        /// When the touch sequence ends, after the gesture is recognized.
        /// </summary>
        EndOfTouchSequence,

        /// <summary>
        /// After the gesture is recognized. 
        /// </summary>
        NextFrame
    }
}
