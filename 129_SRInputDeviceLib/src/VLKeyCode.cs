/*
 * Declares one integer key space shared by keyboard, mouse, joysticks and VR controllers, so every
 * device part reports buttons through the same enum. Members 0 to 509 must keep their values for
 * the KeyCode cast to land on the same key. The plug-in ranges leave gaps free, so new buttons can
 * fit without renumbering. An integer in a gap has no name and prints as a plain number.
 */
namespace SRInputDeviceLib
{
    /// <summary>
    /// Every key the input layer answers for. 0 to 509 are the engine's KeyCode values under the same names (the PC
    /// key-code part casts them to KeyCode); the device plug-ins own the ranges above: 601-616 the Vive controllers
    /// (083), 621-629 the Pico controller (126), 701-720 the 3Glasses wands and headset (127), 731-748 the NOLO
    /// controllers (128), 801-814 the Oculus/Gear VR buttons (124, 125).
    /// </summary>
    public enum VLKeyCode
    {
        /// <summary>
        /// Backspace, Tab, Return, Escape and Space sit at their ASCII codes.
        /// </summary>
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        /// <summary>
        /// Punctuation follows ASCII from 33 to 47.
        /// </summary>
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42,
        Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        /// <summary>
        /// Digit keys are 48 plus the digit, so Alpha7 is 55.
        /// </summary>
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        /// <summary>
        /// 65 to 90 have no member; letters use the lowercase codes below.
        /// </summary>
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        /// <summary>
        /// Letters follow lowercase ASCII, so A is 97 and Z is 122.
        /// </summary>
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112,
        Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        /// <summary>
        /// Nothing is named from 128 to 255. Keypad digits are 256 plus the digit, so Keypad4 is
        /// 260.
        /// </summary>
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        /// <summary>
        /// Function keys are 281 plus their number, so F12 is 293; 297 to 299 are unnamed.
        /// </summary>
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        /// <summary>
        /// 314 and 320 to 322 have no member.
        /// </summary>
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        /// <summary>
        /// Mouse buttons are 323 plus the button number.
        /// </summary>
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        /// <summary>
        /// These buttons are 330 plus the button number, from 0 to 19.
        /// </summary>
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339,
        JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344, JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348, JoystickButton19 = 349,
        /// <summary>
        /// Joystick k button n is 350 + 20 × (k − 1) + n. Joystick3Button7 gives 350 + 40 + 7 =
        /// 397, and Joystick8Button19 ends the range at 509.
        /// </summary>
        Joystick1Button0 = 350, Joystick1Button1 = 351, Joystick1Button2 = 352, Joystick1Button3 = 353, Joystick1Button4 = 354, Joystick1Button5 = 355, Joystick1Button6 = 356, Joystick1Button7 = 357, Joystick1Button8 = 358, Joystick1Button9 = 359,
        Joystick1Button10 = 360, Joystick1Button11 = 361, Joystick1Button12 = 362, Joystick1Button13 = 363, Joystick1Button14 = 364, Joystick1Button15 = 365, Joystick1Button16 = 366, Joystick1Button17 = 367, Joystick1Button18 = 368, Joystick1Button19 = 369,
        Joystick2Button0 = 370, Joystick2Button1 = 371, Joystick2Button2 = 372, Joystick2Button3 = 373, Joystick2Button4 = 374, Joystick2Button5 = 375, Joystick2Button6 = 376, Joystick2Button7 = 377, Joystick2Button8 = 378, Joystick2Button9 = 379,
        Joystick2Button10 = 380, Joystick2Button11 = 381, Joystick2Button12 = 382, Joystick2Button13 = 383, Joystick2Button14 = 384, Joystick2Button15 = 385, Joystick2Button16 = 386, Joystick2Button17 = 387, Joystick2Button18 = 388, Joystick2Button19 = 389,
        Joystick3Button0 = 390, Joystick3Button1 = 391, Joystick3Button2 = 392, Joystick3Button3 = 393, Joystick3Button4 = 394, Joystick3Button5 = 395, Joystick3Button6 = 396, Joystick3Button7 = 397, Joystick3Button8 = 398, Joystick3Button9 = 399,
        Joystick3Button10 = 400, Joystick3Button11 = 401, Joystick3Button12 = 402, Joystick3Button13 = 403, Joystick3Button14 = 404, Joystick3Button15 = 405, Joystick3Button16 = 406, Joystick3Button17 = 407, Joystick3Button18 = 408, Joystick3Button19 = 409,
        Joystick4Button0 = 410, Joystick4Button1 = 411, Joystick4Button2 = 412, Joystick4Button3 = 413, Joystick4Button4 = 414, Joystick4Button5 = 415, Joystick4Button6 = 416, Joystick4Button7 = 417, Joystick4Button8 = 418, Joystick4Button9 = 419,
        Joystick4Button10 = 420, Joystick4Button11 = 421, Joystick4Button12 = 422, Joystick4Button13 = 423, Joystick4Button14 = 424, Joystick4Button15 = 425, Joystick4Button16 = 426, Joystick4Button17 = 427, Joystick4Button18 = 428, Joystick4Button19 = 429,
        Joystick5Button0 = 430, Joystick5Button1 = 431, Joystick5Button2 = 432, Joystick5Button3 = 433, Joystick5Button4 = 434, Joystick5Button5 = 435, Joystick5Button6 = 436, Joystick5Button7 = 437, Joystick5Button8 = 438, Joystick5Button9 = 439,
        Joystick5Button10 = 440, Joystick5Button11 = 441, Joystick5Button12 = 442, Joystick5Button13 = 443, Joystick5Button14 = 444, Joystick5Button15 = 445, Joystick5Button16 = 446, Joystick5Button17 = 447, Joystick5Button18 = 448, Joystick5Button19 = 449,
        Joystick6Button0 = 450, Joystick6Button1 = 451, Joystick6Button2 = 452, Joystick6Button3 = 453, Joystick6Button4 = 454, Joystick6Button5 = 455, Joystick6Button6 = 456, Joystick6Button7 = 457, Joystick6Button8 = 458, Joystick6Button9 = 459,
        Joystick6Button10 = 460, Joystick6Button11 = 461, Joystick6Button12 = 462, Joystick6Button13 = 463, Joystick6Button14 = 464, Joystick6Button15 = 465, Joystick6Button16 = 466, Joystick6Button17 = 467, Joystick6Button18 = 468, Joystick6Button19 = 469,
        Joystick7Button0 = 470, Joystick7Button1 = 471, Joystick7Button2 = 472, Joystick7Button3 = 473, Joystick7Button4 = 474, Joystick7Button5 = 475, Joystick7Button6 = 476, Joystick7Button7 = 477, Joystick7Button8 = 478, Joystick7Button9 = 479,
        Joystick7Button10 = 480, Joystick7Button11 = 481, Joystick7Button12 = 482, Joystick7Button13 = 483, Joystick7Button14 = 484, Joystick7Button15 = 485, Joystick7Button16 = 486, Joystick7Button17 = 487, Joystick7Button18 = 488, Joystick7Button19 = 489,
        Joystick8Button0 = 490, Joystick8Button1 = 491, Joystick8Button2 = 492, Joystick8Button3 = 493, Joystick8Button4 = 494, Joystick8Button5 = 495, Joystick8Button6 = 496, Joystick8Button7 = 497, Joystick8Button8 = 498, Joystick8Button9 = 499,
        Joystick8Button10 = 500, Joystick8Button11 = 501, Joystick8Button12 = 502, Joystick8Button13 = 503, Joystick8Button14 = 504, Joystick8Button15 = 505, Joystick8Button16 = 506, Joystick8Button17 = 507, Joystick8Button18 = 508, Joystick8Button19 = 509,

        /// <summary>
        /// Left-hand buttons take 601 to 608; 617 to 620 stay free.
        /// </summary>
        BRARIBEX_L_Axis1 = 601, BRARIBEX_L_ApplicationMenu = 602, BRARIBEX_L_Grip = 603, BRARIBEX_L_Axis_0 = 604,
        BRARIBEX_L_Dpad_Left = 605, BRARIBEX_L_Dpad_Right = 606, BRARIBEX_L_Dpad_Up = 607, BRARIBEX_L_Dpad_Down = 608,
        /// <summary>
        /// Each right-hand value is its left-hand twin plus 8, so R_Grip 611 is L_Grip 603 plus 8.
        /// </summary>
        BRARIBEX_R_Axis1 = 609, BRARIBEX_R_ApplicationMenu = 610, BRARIBEX_R_Grip = 611, BRARIBEX_R_Axis_0 = 612,
        BRARIBEX_R_Dpad_Left = 613, BRARIBEX_R_Dpad_Right = 614, BRARIBEX_R_Dpad_Up = 615, BRARIBEX_R_Dpad_Down = 616,

        /// <summary>
        /// 621 to 629 hold one controller's pad, pad directions, volume and keys; 630 to 700 are
        /// free.
        /// </summary>
        PicoTouchPad = 621, PicoTouchPadLeft = 622, PicoTouchPadRight = 623, PicoTouchPadUp = 624, PicoTouchPadDown = 625,
        PicoVolumeUp = 626, PicoVolumeDown = 627, PicoKeyApp = 628, PicoKeyTrigger = 629,

        /// <summary>
        /// Right rocker values are the left ones plus 4.
        /// </summary>
        ThreeGlasses_L_RockerUp = 701, ThreeGlasses_L_RockerDown = 702, ThreeGlasses_L_RockerLeft = 703, ThreeGlasses_L_RockerRight = 704,
        ThreeGlasses_R_RockerUp = 705, ThreeGlasses_R_RockerDown = 706, ThreeGlasses_R_RockerLeft = 707, ThreeGlasses_R_RockerRight = 708,
        /// <summary>
        /// Right trigger-row values are the left ones plus 5, so R_Menu 718 is L_Menu 713 plus 5.
        /// </summary>
        ThreeGlasses_L_Trigger = 709, ThreeGlasses_L_Back = 710, ThreeGlasses_L_LeftSide = 711, ThreeGlasses_L_RightSide = 712, ThreeGlasses_L_Menu = 713,
        ThreeGlasses_R_Trigger = 714, ThreeGlasses_R_Back = 715, ThreeGlasses_R_LeftSide = 716, ThreeGlasses_R_RightSide = 717, ThreeGlasses_R_Menu = 718,
        /// <summary>
        /// The headset's two buttons close this range at 720; 721 to 730 are free.
        /// </summary>
        ThreeGlasses_HMD_Menu = 719, ThreeGlasses_HMD_Exit = 720,

        /// <summary>
        /// Right-hand values are the left ones plus 9, so Nolo_Trigger_R 741 is Nolo_Trigger_L 732
        /// plus 9.
        /// </summary>
        Nolo_TouchPad_L = 731, Nolo_Trigger_L = 732, Nolo_Menu_L = 733, Nolo_System_L = 734, Nolo_Grip_L = 735,
        Nolo_TouchPadUp_L = 736, Nolo_TouchPadDown_L = 737, Nolo_TouchPadLeft_L = 738, Nolo_TouchPadRight_L = 739,
        Nolo_TouchPad_R = 740, Nolo_Trigger_R = 741, Nolo_Menu_R = 742, Nolo_System_R = 743, Nolo_Grip_R = 744,
        Nolo_TouchPadUp_R = 745, Nolo_TouchPadDown_R = 746, Nolo_TouchPadLeft_R = 747, Nolo_TouchPadRight_R = 748,

        /// <summary>
        /// 749 to 800 are unused; this range starts at 801.
        /// </summary>
        OVRInput_Button_One = 801, OVRInput_Button_Two = 802, OVRInput_Button_Three = 803, OVRInput_Button_Four = 804,
        OVRInput_Button_Start = 805, OVRInput_Button_Back = 806,
        OVRInput_Button_PrimaryIndexTrigger = 807, OVRInput_Button_PrimaryHandTrigger = 808, OVRInput_Button_PrimaryThumbstick = 809,
        OVRInput_Button_SecondaryIndexTrigger = 810, OVRInput_Button_SecondaryHandTrigger = 811, OVRInput_Button_SecondaryThumbstick = 812,
        OVRInput_Button_PrimaryTouchpad = 813,
        /// <summary>
        /// The last named value, 814, sits directly after the OVRInput members in the same range.
        /// </summary>
        SRInput_ButtonEnter = 814
    }
}
