// Stand-in for the Pico Unity SDK (a Pico Goblin headset and its controller), with the members 126's plug-in calls,
// written from that caller. No headset is driven: the controller is connected and its buttons are the engine
// stand-in's joystick keys, so the player's `key` and a test's Input.SimulateKey press them:
//   controller index i (a Pvr_Controller's handness: 0 right, 1 left) reads Joystick{i+1}Button{b}, where b is the
//   Pvr_KeyCode's number (HOME 0, APP 1, TOUCHPAD 2, VOLUMEUP 3, VOLUMEDOWN 4, TRIGGER 5) or 16 / 17 / 18 / 19 for the
//   touchpad clicked at its top / bottom / left / right (a TOUCHPAD press whose click direction UPvr_GetTouchPadClick
//   reports while it is held and on its release frame).
// The controller object keeps the pose its scene gives it unless a test moves it.
using UnityEngine;

namespace Pvr_UnitySDKAPI
{
    public enum Pvr_KeyCode { HOME = 0, APP = 1, TOUCHPAD = 2, VOLUMEUP = 3, VOLUMEDOWN = 4, TRIGGER = 5 }

    public enum TouchPadClick { None = 0, ClickUp = 1, ClickDown = 2, ClickLeft = 3, ClickRight = 4 }

    public static class Controller
    {
        public const int TouchpadUp = 16, TouchpadDown = 17, TouchpadLeft = 18, TouchpadRight = 19;

        public static bool UPvr_GetKey(int hand, Pvr_KeyCode key) { return Any(hand, key, Input.GetKey); }
        public static bool UPvr_GetKeyDown(int hand, Pvr_KeyCode key) { return Any(hand, key, Input.GetKeyDown); }
        public static bool UPvr_GetKeyUp(int hand, Pvr_KeyCode key) { return Any(hand, key, Input.GetKeyUp); }

        public static TouchPadClick UPvr_GetTouchPadClick(int hand)
        {
            for (int d = 0; d < 4; d++)
            {
                KeyCode key = Key(hand, TouchpadUp + d);
                if (Input.GetKey(key) || Input.GetKeyUp(key))
                    return TouchPadClick.ClickUp + d;
            }
            return TouchPadClick.None;
        }

        static bool Any(int hand, Pvr_KeyCode key, System.Func<KeyCode, bool> state)
        {
            if (state(Key(hand, (int)key)))
                return true;
            if (key != Pvr_KeyCode.TOUCHPAD)
                return false;
            for (int d = 0; d < 4; d++)
                if (state(Key(hand, TouchpadUp + d)))
                    return true;
            return false;
        }

        static KeyCode Key(int hand, int button)
        {
            return KeyCode.Joystick1Button0 + Mathf.Clamp(hand, 0, 7) * 20 + button;
        }
    }
}

public class Pvr_Controller : MonoBehaviour
{
    public enum UserHandNess { Right = 0, Left = 1 }

    public UserHandNess handness = UserHandNess.Right;
}
