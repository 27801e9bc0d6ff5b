using System.Collections.Generic;
using SRInputDeviceLib;

/// <summary>
/// The Gear VR headset's buttons (VLKeyCode 801-814, the Oculus codes), read once a frame by Update from OVRInput on
/// the headset's touchpad (touchpad click One, back button Back, ...); GetKey answers for the frame last read.
/// </summary>
public class GearDevice
{
    private static GearDevice s_instance;

    public static GearDevice Instance
    {
        get { return s_instance ?? (s_instance = new GearDevice()); }
    }

    private static readonly Dictionary<VLKeyCode, OVRInput.Button> s_buttons = new Dictionary<VLKeyCode, OVRInput.Button>
    {
        { VLKeyCode.OVRInput_Button_One, OVRInput.Button.One },
        { VLKeyCode.OVRInput_Button_Two, OVRInput.Button.Two },
        { VLKeyCode.OVRInput_Button_Three, OVRInput.Button.Three },
        { VLKeyCode.OVRInput_Button_Four, OVRInput.Button.Four },
        { VLKeyCode.OVRInput_Button_Start, OVRInput.Button.Start },
        { VLKeyCode.OVRInput_Button_Back, OVRInput.Button.Back },
        { VLKeyCode.OVRInput_Button_PrimaryIndexTrigger, OVRInput.Button.PrimaryIndexTrigger },
        { VLKeyCode.OVRInput_Button_PrimaryHandTrigger, OVRInput.Button.PrimaryHandTrigger },
        { VLKeyCode.OVRInput_Button_PrimaryThumbstick, OVRInput.Button.PrimaryThumbstick },
        { VLKeyCode.OVRInput_Button_SecondaryIndexTrigger, OVRInput.Button.SecondaryIndexTrigger },
        { VLKeyCode.OVRInput_Button_SecondaryHandTrigger, OVRInput.Button.SecondaryHandTrigger },
        { VLKeyCode.OVRInput_Button_SecondaryThumbstick, OVRInput.Button.SecondaryThumbstick },
        { VLKeyCode.OVRInput_Button_PrimaryTouchpad, OVRInput.Button.PrimaryTouchpad },
        // The input layer's confirm: a touchpad click.
        { VLKeyCode.SRInput_ButtonEnter, OVRInput.Button.One }
    };

    private readonly HashSet<VLKeyCode> m_held = new HashSet<VLKeyCode>();

    public void Update()
    {
        m_held.Clear();
        foreach (var pair in s_buttons)
        {
            if (OVRInput.Get(pair.Value, OVRInput.Controller.Touchpad))
                m_held.Add(pair.Key);
        }
    }

    public bool GetKey(VLKeyCode key)
    {
        return m_held.Contains(key);
    }
}
