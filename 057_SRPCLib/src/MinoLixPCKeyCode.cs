/*
 * Answers PC key queries by forwarding them to Unity's legacy Input API, taking either a VLKeyCode
 * value or a string key name. The constructor runs Init, which collects the VLKeyCode values from
 * 0 to 509 and pairs each by position with SRVLKeyName.pcKeyName to build a name-to-code
 * dictionary. The string overloads resolve names through GetKeyCodeInfo, cast the result to
 * Unity's KeyCode, and turn any exception from Unity into false.
 */
using Autofac;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SRInputDeviceLib;
using System.Linq;

[RegisterAttribute(typeof(IMinoLixKeyCode), "SRUnityInput")]
public class MinoLixPCKeyCode : IMinoLixKeyCode, IMinoLixPart
{
    public List<VLKeyCode> keyCodes { get; } = new List<VLKeyCode>();
    /// <summary>
    /// Keyed by the entries of SRVLKeyName.pcKeyName; when two entries share a name, only the first
    /// code is kept.
    /// </summary>
    private Dictionary<string, VLKeyCode> dicKeyCodes = new Dictionary<string, VLKeyCode>();
    public MinoLixPCKeyCode(IContainer container)
    {
        Init();
    }

    public void Init()
    {
        // Both collections are cleared first so that calling Init again rebuilds them rather than
        // appending duplicates.
        dicKeyCodes.Clear();
        keyCodes.Clear();
        foreach (var item in System.Enum.GetValues(typeof(VLKeyCode)))
        {
            // Values above 509 and negative values are left out, so keyCodes holds only codes in
            // the range 0 to 509.
            if ((int)item > 509)
                continue;
            if ((int)item >= 0)
              keyCodes.Add((VLKeyCode)item);
        }
        var length = keyCodes.Count;
        for (int i=0;i<length;++i)
        {
            // Names are matched by index, so pcKeyName must have at least keyCodes.Count entries
            // in the same order as the enum values from GetValues.
            string str = SRVLKeyName.pcKeyName[i];
            if (!dicKeyCodes.ContainsKey(str))
                dicKeyCodes.Add(str, keyCodes[i]);
        }

    }
    /// <summary>
    /// Unknown names, including any name not in pcKeyName, yield VLKeyCode.None instead of
    /// throwing.
    /// </summary>
    public VLKeyCode GetKeyCodeInfo(string skeycode)
    {
        if (dicKeyCodes.ContainsKey(skeycode))
            return dicKeyCodes[skeycode];
        return VLKeyCode.None;
    }


    public virtual bool anyKey
    {
        get
        {
            return UnityEngine.Input.anyKey;
        }
    }
    public virtual bool anyKeyDown
    {
        get
        {
            return UnityEngine.Input.anyKeyDown;
        }
    }
    public virtual string compositionString
    {
        get
        {
            return UnityEngine.Input.compositionString;
        }
    }
    public virtual Gyroscope gyro
    {
        get
        {
            return UnityEngine.Input.gyro;
        }
    }
    public virtual bool mousePresent
    {
        get
        {
            return UnityEngine.Input.mousePresent;
        }
    }
    public Vector2 mouseScrollDelta => UnityEngine.Input.mouseScrollDelta;


    public bool GetKey(string keyName)
    {
        // An unrecognised name is queried as the key that VLKeyCode.None casts to.
        KeyCode keycode = (KeyCode)GetKeyCodeInfo(keyName);
        try
        {
            return UnityEngine.Input.GetKey(keycode);
        }
        catch { }
        return false;
    }

    public bool GetKey(VLKeyCode key)
    {
        // Codes above 509 return false without reaching Unity.
        if ((int)key > 509)
            return false;
        try
        {
            return UnityEngine.Input.GetKey((KeyCode)key);
        }
        catch { }
        return false;
    }

    public bool GetKeyDown(string keyName)
    {
        KeyCode keycode = (KeyCode)GetKeyCodeInfo(keyName);
        try
        {
            return UnityEngine.Input.GetKeyDown(keycode);
        }
        catch { }
        return false;
    }

    public bool GetKeyDown(VLKeyCode key)
    {
        try
        {
            return UnityEngine.Input.GetKeyDown((KeyCode)key);
        }
        catch { }
        return false;
    }

    public bool GetKeyUp(string keyName)
    {
        KeyCode keycode = (KeyCode)GetKeyCodeInfo(keyName);
        try
        {
            return UnityEngine.Input.GetKeyUp(keycode);
        }
        catch
        {
            return false;
        }
    }

    public bool GetKeyUp(VLKeyCode key)
    {
        if ((int)key > 509)
            return false;
        try
        {
            return UnityEngine.Input.GetKeyUp((KeyCode)key);
        }
        catch { }
        return false;
    }

    /// <summary>
    /// Returns a copy of the collected codes, so callers cannot change keyCodes through the array.
    /// </summary>
    public VLKeyCode[] GetVLKeyCode()
    {
        return keyCodes.ToArray();
    }
}
