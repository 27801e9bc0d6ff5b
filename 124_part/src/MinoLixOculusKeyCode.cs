/*
 * Answers key queries for the Gear headset. The constructor fills keyCodes with a range of
 * VLKeyCode values. GetKey(VLKeyCode) reads GearDevice, whose state GearInput.Update refreshes
 * each frame. compositionString and gyro pass through to Unity's Input, and every other query
 * returns false or an empty value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SRInputDeviceLib;
using Autofac;
using UnityEngine.UI;


[Autofac.Register(typeof(IMinoLixKeyCode), "GearInput")]
public class MinoLixOculusKeyCode : IMinoLixKeyCode
{
    public List<VLKeyCode> keyCodes { get; } = new List<VLKeyCode>();
    /// <summary>
    /// The container argument is not used; construction only fills the key list.
    /// </summary>
    public MinoLixOculusKeyCode( IContainer container )
    {
        Init();
    }

    public void Init()
    {
        keyCodes.Clear();
        foreach (VLKeyCode key in Enum.GetValues(typeof(VLKeyCode)))
        {
            // Both bounds are inclusive and compare the enum's numeric values, so any member whose
            // value lies between OVRInput_Button_One and SRInput_ButtonEnter is listed.
            if (key <= VLKeyCode.SRInput_ButtonEnter && key >= VLKeyCode.OVRInput_Button_One)
                keyCodes.Add(key);
        }
    }

    public virtual bool anyKey
    {
        get
        {
            return false;
        }
    }

    public virtual bool anyKeyDown
    {
        get
        {
            return false;
        }
    }
    public virtual string compositionString
    {
        get
        {
            return Input.compositionString;
        }
    }
    public virtual UnityEngine.Gyroscope gyro
    {
        get
        {
            return Input.gyro;
        }
    }
    public virtual bool mousePresent
    {
        get
        {
            return false;
        }
    }
    public Vector2 mouseScrollDelta
    {
        get
        {
            return new Vector2();
        }
    }
    public bool GetKey(VLKeyCode key)
    {
        return GearDevice.Instance.GetKey(key);
    }
    public bool GetKey(string keyName)
    {
        return false;
    }
    public bool GetKeyDown(VLKeyCode key)
    {
        return false;
    }
    public bool GetKeyDown(string keyName)
    {
        return false;
    }

    public bool GetKeyUp(VLKeyCode key)
    {
        return false;
    }
    public bool GetKeyUp(string keyName)
    {
        return false;
    }

    /// <summary>
    /// Returns a new array, so callers cannot change keyCodes through it.
    /// </summary>
    public VLKeyCode[] GetVLKeyCode()
    {
        return keyCodes.ToArray();
    }
}
