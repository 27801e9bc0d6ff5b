/*
 * Declares the single-finger gesture contract over ISRSingleGestrure and ISRGesture. It has nine
 * settable callbacks, each taking PointerEventData, for down, up, click, blank click, drag begin,
 * drag, drag end, enter and exit.
 */
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    public interface ISRSingleFingerGesture : ISRSingleGestrure, ISRGesture
    {
        EventDelegate OnTouchDown { get; set; }
        EventDelegate OnTouchUp { get; set; }
        EventDelegate OnTouchClick { get; set; }
        EventDelegate OnTouchClickBlank { get; set; }
        EventDelegate OnTouchBeginDrag { get; set; }
        EventDelegate OnTouchDrag { get; set; }
        EventDelegate OnTouchEndDrag { get; set; }
        EventDelegate OnTouchEnter { get; set; }
        EventDelegate OnTouchExit { get; set; }
    }
}
