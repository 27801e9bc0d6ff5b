/*
 * Exposes controller buttons through the IMinoLixKeyCode interface. Key queries by code or by name
 * are forwarded to the shared MinoLixOculus.Instance. Composition text, gyroscope and mouse
 * presence come straight from Unity's Input. The constructor runs Init, which fills the list of
 * key codes this source reports.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using SRInputDeviceLib;
using Autofac;

namespace MinoLixOculus // the poller and the camera these files name are this namespace's
{
[Register(typeof(IMinoLixKeyCode), "MinoLixOculusInput")]
public class MinoLixOculusKeyCode : IMinoLixKeyCode
{
    public List<VLKeyCode> keyCodes { get; } = new List<VLKeyCode>();
    public MinoLixOculusKeyCode(IContainer container)
    {
        Init();
    }

    public void Init()
    {
        // Clearing first lets Init be called again without listing a code twice.
        keyCodes.Clear();
        foreach (VLKeyCode n in Enum.GetValues(typeof(VLKeyCode)))
        {
            // Keeps the codes whose underlying values lie between OVRInput_Button_One and
            // SRInput_ButtonEnter inclusive, so the set depends on the enum's declared value
            // order.
            if (n <= VLKeyCode.SRInput_ButtonEnter && n >= VLKeyCode.OVRInput_Button_One)
            {
                keyCodes.Add(n);
            }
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

    public virtual Gyroscope gyro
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
            return Input.mousePresent;
        }
    }
    public Vector2 mouseScrollDelta
    {
        get
        {
            return new Vector2();
        }
    }


    /// <summary>
    /// No state is kept here; each result comes from MinoLixOculus.Instance at call time.
    /// </summary>
    public bool GetKey(VLKeyCode key)
    {
        return MinoLixOculus.Instance.GetKey(key);
    }

    public bool GetKey(string keyName)
    {
        return MinoLixOculus.Instance.GetKey(keyName);
    }

    public bool GetKeyDown(VLKeyCode key)
    {
        return MinoLixOculus.Instance.GetKeyDown(key);
    }
    public bool GetKeyDown(string keyName)
    {
        return MinoLixOculus.Instance.GetKeyDown(keyName);
    }
    public bool GetKeyUp(VLKeyCode key)
    {
        return MinoLixOculus.Instance.GetKeyUp(key);
    }
    public bool GetKeyUp(string keyName)
    {
        return MinoLixOculus.Instance.GetKeyUp(keyName);
    }

    /// <summary>
    /// ToArray returns a fresh copy, so callers cannot alter keyCodes through it.
    /// </summary>
    public VLKeyCode[] GetVLKeyCode()
    {
        return keyCodes.ToArray();
    }
}
}
