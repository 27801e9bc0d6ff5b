// Stand-in for the Oculus Integration SDK (OVRManager, OVRCameraRig, OVRInput: a Rift with Touch controllers, or a
// Gear VR headset), with the members 124's and 125's plug-ins call, written from those callers. No headset is driven:
// the headset is mounted, the controllers are connected and their buttons are the engine stand-in's joystick keys, so
// the player's `key` and a test's Input.SimulateKey press them:
//   OVRInput.Button b on controller LTouch reads Joystick1Button{b}, RTouch Joystick2Button{b}, the Gear VR headset's
//   touchpad (Touchpad, Remote) Joystick3Button{b}; Touch reads both hands, Active and All every one. b is the
//   button's number below (One 1, Two 2, ... PrimaryTouchpad 13).
// The rig's anchors are plain objects: they keep the pose the rig prefab gives them unless a test moves them.
using System;
using UnityEngine;

public class OVRManager : MonoBehaviour
{
    public static event Action HMDMounted;
    public static event Action HMDUnmounted;

    /// <summary>The stand-in's own entry: puts the headset on or takes it off (raises HMDMounted / HMDUnmounted).</summary>
    public static void SimulateHMDMounted(bool mounted)
    {
        var handler = mounted ? HMDMounted : HMDUnmounted;
        if (handler != null)
            handler();
    }
}

public class OVRCameraRig : MonoBehaviour
{
    /// <summary>The name of the rig's tracking-space child.</summary>
    public static string trackingSpaceName = "TrackingSpace";
}

public static class OVRInput
{
    public enum Button
    {
        None = 0,
        One = 1, Two = 2, Three = 3, Four = 4, Start = 5, Back = 6,
        PrimaryIndexTrigger = 7, PrimaryHandTrigger = 8, PrimaryThumbstick = 9,
        SecondaryIndexTrigger = 10, SecondaryHandTrigger = 11, SecondaryThumbstick = 12,
        PrimaryTouchpad = 13
    }

    [Flags]
    public enum Controller
    {
        None = 0, LTouch = 1, RTouch = 2, Touch = LTouch | RTouch, Remote = 4, Touchpad = 8,
        Active = int.MinValue, All = ~None
    }

    public static bool Get(Button button, Controller controller = Controller.Active) { return Any(button, controller, Input.GetKey); }
    public static bool GetDown(Button button, Controller controller = Controller.Active) { return Any(button, controller, Input.GetKeyDown); }
    public static bool GetUp(Button button, Controller controller = Controller.Active) { return Any(button, controller, Input.GetKeyUp); }

    static bool Any(Button button, Controller controller, Func<KeyCode, bool> state)
    {
        if (button == Button.None)
            return false;
        bool all = controller == Controller.Active || controller == Controller.All;
        if ((all || (controller & Controller.LTouch) != 0) && state(Key(1, button))) return true;
        if ((all || (controller & Controller.RTouch) != 0) && state(Key(2, button))) return true;
        if ((all || (controller & (Controller.Touchpad | Controller.Remote)) != 0) && state(Key(3, button))) return true;
        return false;
    }

    static KeyCode Key(int joystick, Button button)
    {
        return KeyCode.Joystick1Button0 + (joystick - 1) * 20 + (int)button;
    }
}
