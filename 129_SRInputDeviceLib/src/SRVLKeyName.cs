using System;
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    /// <summary>
    /// The names keys are asked by. pcKeyName holds the name of every PC key code (VLKeyCode 0 to 509, in the enum's
    /// order, which the PC key-code part pairs by position), then the names of the device codes a device adds with
    /// AddPCKeyCode while it is active. The device tables give each device's string names, in the order its key table
    /// is built.
    /// </summary>
    public class SRVLKeyName
    {
        private static SRVLKeyName s_instance;

        public static SRVLKeyName Instance
        {
            get { return s_instance ?? (s_instance = new SRVLKeyName()); }
        }

        public static readonly List<string> pcKeyName = PCNames();

        /// <summary>Left controller, then right: trackpad click (Axis1 is the trigger), menu, grip, trackpad, the four D-pad directions.</summary>
        public static readonly string[] BraribexViveKeyName =
        {
            "BRARIBEX_L_Axis1", "BRARIBEX_L_ApplicationMenu", "BRARIBEX_L_Grip", "BRARIBEX_L_Axis_0",
            "BRARIBEX_L_Dpad_Left", "BRARIBEX_L_Dpad_Right", "BRARIBEX_L_Dpad_Up", "BRARIBEX_L_Dpad_Down",
            "BRARIBEX_R_Axis1", "BRARIBEX_R_ApplicationMenu", "BRARIBEX_R_Grip", "BRARIBEX_R_Axis_0",
            "BRARIBEX_R_Dpad_Left", "BRARIBEX_R_Dpad_Right", "BRARIBEX_R_Dpad_Up", "BRARIBEX_R_Dpad_Down"
        };

        /// <summary>The names the Pico device's touchpad directions are read under ("pico_TouchPadDown", ...).</summary>
        public static readonly string[] PicoKeyName =
        {
            "pico_TouchPad", "pico_TouchPadLeft", "pico_TouchPadRight", "pico_TouchPadUp", "pico_TouchPadDown",
            "pico_VolumeUp", "pico_VolumeDown", "pico_KeyApp", "pico_KeyTrigger"
        };

        /// <summary>Left wand (rocker up, down, left, right, trigger, back, left side, right side, menu), right wand the same, headset menu and exit.</summary>
        public static readonly string[] GlassesViveKeyName =
        {
            "ThreeGlasses_L_RockerUp", "ThreeGlasses_L_RockerDown", "ThreeGlasses_L_RockerLeft", "ThreeGlasses_L_RockerRight",
            "ThreeGlasses_L_Trigger", "ThreeGlasses_L_Back", "ThreeGlasses_L_LeftSide", "ThreeGlasses_L_RightSide", "ThreeGlasses_L_Menu",
            "ThreeGlasses_R_RockerUp", "ThreeGlasses_R_RockerDown", "ThreeGlasses_R_RockerLeft", "ThreeGlasses_R_RockerRight",
            "ThreeGlasses_R_Trigger", "ThreeGlasses_R_Back", "ThreeGlasses_R_LeftSide", "ThreeGlasses_R_RightSide", "ThreeGlasses_R_Menu",
            "ThreeGlasses_HMD_Menu", "ThreeGlasses_HMD_Exit"
        };

        private static readonly int s_pcCount = pcKeyName.Count;

        /// <summary>Adds the names of a device's key codes after the PC names; a name already there is not added twice.</summary>
        public void AddPCKeyCode(List<VLKeyCode> keyCodes)
        {
            if (keyCodes == null)
                return;
            foreach (VLKeyCode key in keyCodes)
            {
                string name = key.ToString();
                if (!pcKeyName.Contains(name))
                    pcKeyName.Add(name);
            }
        }

        /// <summary>Takes a device's names out again; the PC names stay.</summary>
        public void RemovePCKeyCode(List<VLKeyCode> keyCodes)
        {
            if (keyCodes == null)
                return;
            foreach (VLKeyCode key in keyCodes)
            {
                int index = pcKeyName.LastIndexOf(key.ToString());
                if (index >= s_pcCount)
                    pcKeyName.RemoveAt(index);
            }
        }

        private static List<string> PCNames()
        {
            var names = new List<string>();
            foreach (VLKeyCode key in Enum.GetValues(typeof(VLKeyCode)))
            {
                if ((int)key >= 0 && (int)key <= 509)
                    names.Add(key.ToString());
            }
            return names;
        }
    }
}
