/*
 * Axis kinds fall into numeric bands: 0 to 3 for mouse and joystick, 10 to 14 for touch, 20 and 21
 * for VR.
 */
namespace SRInputEventSystemLib
{
    public enum SRAxisType
    {
        kAxis_click = 0,
        kAxis_move = 1,
        kAxis_joystick = 2,
        kAxis_scroll = 3,
        kAxixTouch_click = 10,
        kAxixTouch_move = 11,
        kAxixTouch_scale = 12,
        kAxixTouch_rotation = 13,
        kAxixTouch_combine = 14,
        kAxisVR_click = 20,
        kAxisVR_move = 21,
    }
}
