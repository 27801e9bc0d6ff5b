// Stand-in for the 3Glasses Unity SDK's input (ThreeGlasses.TGInput: a 3Glasses headset and its two wands), with the
// members 127's plug-in calls, written from that caller. No headset is driven: the wands are connected and their keys
// are the engine stand-in's joystick keys, so the player's `key` and a test's Input.SimulateKey press them:
//   the left wand reads Joystick1Button{b}, the right wand Joystick2Button{b}, the headset Joystick3Button{b}, where b
//   is the InputKey's number below (WandMenu 0 ... HmdExit 7; the rocker pushed up / down / left / right 16 to 19).
using UnityEngine;

namespace ThreeGlasses
{
    public enum InputType { LeftWand = 1, RightWand = 2, HMD = 3 }

    public enum InputKey
    {
        WandMenu = 0, WandBack = 1, WandLeftSide = 2, WandRightSide = 3, WandTriggerWeak = 4, WandTriggerStrong = 5,
        HmdMenu = 6, HmdExit = 7,
        WandRockerUp = 16, WandRockerDown = 17, WandRockerLeft = 18, WandRockerRight = 19
    }

    public static class TGInput
    {
        /// <summary>Whether the key is held.</summary>
        public static bool GetKey(InputType type, InputKey key)
        {
            return Input.GetKey(Key(type, key));
        }

        /// <summary>Whether the rocker is pushed that way.</summary>
        public static bool GetRocker(InputType type, InputKey key)
        {
            return Input.GetKey(Key(type, key));
        }

        static KeyCode Key(InputType type, InputKey key)
        {
            return KeyCode.Joystick1Button0 + ((int)type - 1) * 20 + (int)key;
        }
    }
}
