/*
 * Maps the input layer's VLKeyCode values and their names onto OVRInput buttons read on the Touch
 * controllers. It answers key queries from that table. Each query finds the first entry by code or
 * by name, reads OVRInput at that moment, and answers false for a key not in the table. Update
 * must run once a frame to refresh the static anyKey flag. The single-key queries do not depend on
 * Update.
 */
using System.Collections.Generic;
using SRInputDeviceLib;

namespace MinoLixOculus
{
    /// <summary>
    /// The Oculus buttons (VLKeyCode OVRInput_Button_One to SRInput_ButtonEnter) read from OVRInput on the Touch
    /// controllers; Update, once a frame before the pads, notes whether any of them is held.
    /// </summary>
    public class MinoLixOculus
    {
        private static MinoLixOculus s_instance;

        public static MinoLixOculus Instance
        {
            // Created on first use.
            get { return s_instance ?? (s_instance = new MinoLixOculus()); }
        }

        /// <summary>Whether any Oculus button was held at the last Update.</summary>
        public static bool anyKey { get; private set; }

        /// <summary>
        /// Each entry's name is its enum member's ToString, so the string queries take the same
        /// names as the VLKeyCode members.
        /// </summary>
        private readonly List<OcclusKeyCodeInfo> m_keys = new List<OcclusKeyCodeInfo>
        {
            Key(VLKeyCode.OVRInput_Button_One, OVRInput.Button.One),
            Key(VLKeyCode.OVRInput_Button_Two, OVRInput.Button.Two),
            Key(VLKeyCode.OVRInput_Button_Three, OVRInput.Button.Three),
            Key(VLKeyCode.OVRInput_Button_Four, OVRInput.Button.Four),
            Key(VLKeyCode.OVRInput_Button_Start, OVRInput.Button.Start),
            Key(VLKeyCode.OVRInput_Button_Back, OVRInput.Button.Back),
            Key(VLKeyCode.OVRInput_Button_PrimaryIndexTrigger, OVRInput.Button.PrimaryIndexTrigger),
            Key(VLKeyCode.OVRInput_Button_PrimaryHandTrigger, OVRInput.Button.PrimaryHandTrigger),
            Key(VLKeyCode.OVRInput_Button_PrimaryThumbstick, OVRInput.Button.PrimaryThumbstick),
            Key(VLKeyCode.OVRInput_Button_SecondaryIndexTrigger, OVRInput.Button.SecondaryIndexTrigger),
            Key(VLKeyCode.OVRInput_Button_SecondaryHandTrigger, OVRInput.Button.SecondaryHandTrigger),
            Key(VLKeyCode.OVRInput_Button_SecondaryThumbstick, OVRInput.Button.SecondaryThumbstick),
            Key(VLKeyCode.OVRInput_Button_PrimaryTouchpad, OVRInput.Button.PrimaryTouchpad),
            // The confirm button of the input layer: A on the right controller, X on the left.
            new OcclusKeyCodeInfo(VLKeyCode.SRInput_ButtonEnter, VLKeyCode.SRInput_ButtonEnter.ToString(), new DeviceOVRInput(OVRInput.Button.One, OVRInput.Controller.Touch))
        };

        public void Update()
        {
            // Exists stops at the first entry reported as held, so anyKey is true when any one
            // button is down at this moment.
            anyKey = m_keys.Exists(k => k.ovr.Get());
        }

        /// <summary>
        /// A code missing from the table answers false rather than throwing. Because Find returns
        /// the first match, a repeated code would use the earlier entry.
        /// </summary>
        public bool GetKey(VLKeyCode key) { var info = Find(key); return info != null && info.ovr.Get(); }
        public bool GetKey(string keyName) { var info = Find(keyName); return info != null && info.ovr.Get(); }
        /// <summary>
        /// GetDown and GetUp are OVRInput's edge queries: they are true only in the frame the
        /// button went down or came up.
        /// </summary>
        public bool GetKeyDown(VLKeyCode key) { var info = Find(key); return info != null && info.ovr.GetDown(); }
        public bool GetKeyDown(string keyName) { var info = Find(keyName); return info != null && info.ovr.GetDown(); }
        public bool GetKeyUp(VLKeyCode key) { var info = Find(key); return info != null && info.ovr.GetUp(); }
        public bool GetKeyUp(string keyName) { var info = Find(keyName); return info != null && info.ovr.GetUp(); }

        private OcclusKeyCodeInfo Find(VLKeyCode key) { return m_keys.Find(k => k.vkeycode == key); }
        private OcclusKeyCodeInfo Find(string keyName) { return m_keys.Find(k => k.skeycode == keyName); }

        private static OcclusKeyCodeInfo Key(VLKeyCode code, OVRInput.Button button)
        {
            // Every button built here is read on OVRInput.Controller.Touch, the pair of Touch
            // controllers.
            return new OcclusKeyCodeInfo(code, code.ToString(), new DeviceOVRInput(button, OVRInput.Controller.Touch));
        }
    }

    /// <summary>One OVRInput button on a controller (or on both Touch controllers).</summary>
    public class DeviceOVRInput
    {
        public OVRInput.Button button;
        public OVRInput.Controller controller;

        public DeviceOVRInput(OVRInput.Button button, OVRInput.Controller controller)
        {
            this.button = button;
            this.controller = controller;
        }

        /// <summary>
        /// Each call reads OVRInput directly, and nothing is cached between calls.
        /// </summary>
        public bool Get() { return OVRInput.Get(button, controller); }
        public bool GetDown() { return OVRInput.GetDown(button, controller); }
        public bool GetUp() { return OVRInput.GetUp(button, controller); }
    }
}
