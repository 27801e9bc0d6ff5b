/*
 * Maps Pico VR controller buttons onto the program's VLKeyCode and string key queries through the
 * Pvr_UnitySDKAPI Controller calls. MinoLixPicoGoblinInput is the registered input backend: it
 * forwards key queries to the lazily created PicoGoblinDevice and manages the main input and one
 * gamepad with ID 1 on the active part manager. Init fills the key-code list. Update must run each
 * frame to find the controller named PvrController and, when its hand index changes, rebuild the
 * shared static table of PicoGoblinKeyCodeInfo rows that binds each code and name to a
 * PicoDataWarp. Until that first Update the table is empty and every key query returns false, and
 * the four touchpad directions share the TOUCHPAD button and are told apart by the reported click
 * direction.
 */
using System.Collections.Generic;
using UnityEngine;
using SRInputDeviceLib;
using System;
using Autofac;
using Pvr_UnitySDKAPI;

/// <summary>
/// Holds the main controller index, its transform and the key-code list; the binding table
/// keyCodeInfos is static, so it is shared by every instance, including ones built with the public
/// constructor.
/// </summary>
public class PicoGoblinDevice
{
    private static PicoGoblinDevice m_instance;
    /// <summary>
    /// Hand index put into every binding; -1 until the first UpdateControllerHandleState, so that
    /// first call rebuilds the table whenever the index it finds is not -1.
    /// </summary>
    private int m_MainController;
    /// <summary>
    /// Controllers cached from the scene by GetMainHandeIndex.
    /// </summary>
    private Pvr_Controller[] m_TrackObj;
    /// <summary>
    /// Transform of the controller named PvrController; set by GetMainHandeIndex, cleared by UInit
    /// and on each rescan, and read by GetMoveGameObject and by
    /// MinoLixPicoGoblinInput.GetControllerIndex.
    /// </summary>
    public Transform mainHandPos { get; private set; }
    /// <summary>
    /// Clears only the cached transform; the controller cache and index stay, so the next
    /// GetMainHandeIndex sets it again from the cached array if PvrController is still there.
    /// </summary>
    public void UInit()
    {
        mainHandPos = null;
    }

    public static PicoGoblinDevice Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new PicoGoblinDevice();
            return m_instance;
        }
    }

    /// <summary>
    /// Returns the main controller's hand index as an int and caches its transform. It returns 0
    /// when no cached controller is named PvrController, and mainHandPos then keeps its earlier
    /// value unless the rescan just cleared it.
    /// </summary>
    private int GetMainHandeIndex()
    {
        // The scene search repeats each call while fewer than two controllers are cached. Once two
        // are found, the cached array is reused and only scanned by name until one is destroyed.
        if (m_TrackObj == null||m_TrackObj.Length<2||Array.Exists(m_TrackObj, t => t == null))
        {
            m_TrackObj = GameObject.FindObjectsOfType<Pvr_Controller>();
            // Cleared on each rescan so a transform from a destroyed controller isn't kept when no
            // PvrController is found.
            mainHandPos = null;
        }

        foreach (var o in m_TrackObj)
        {
            // The first controller whose object is named PvrController is taken as the main hand.
            if (o.gameObject?.name == "PvrController")
            {
                mainHandPos = o.transform;
                // The SDK handness value becomes the controller index that PicoDataWarp passes to
                // every Controller query.
                return (int)o.handness;

            }
        }
        return 0;
    }

    /// <summary>
    /// Only index 1 is served, matching the gamepad ID 1 made by CreateGamePad and the 1 returned
    /// by GetControllerIndex; any other index, or no cached hand, gives null.
    /// </summary>
    public GameObject GetMoveGameObject(int index)
    {
        if (index == 1)
        {
            return mainHandPos?.gameObject;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Codes walked by GetAny, GetAnyKeyDown and GetVLKeyCode; empty until InitKeyCodeList runs.
    /// </summary>
    private List<VLKeyCode> picoKeyCodeList;
    public  void InitKeyCodeList()
    {
        // The old list is emptied before a new one replaces it, so a caller still holding the old
        // list sees it empty.
        picoKeyCodeList.Clear();
        // Nine codes: the pad centre, its four directions, both volume keys, App and Trigger, in
        // the same order as the SRVLKeyName.PicoKeyName indexes used by SetKeyDicValue.
        this.picoKeyCodeList = new List<VLKeyCode>
        {
            VLKeyCode.PicoTouchPad,
            VLKeyCode.PicoTouchPadLeft,
            VLKeyCode.PicoTouchPadRight,
            VLKeyCode.PicoTouchPadUp,
            VLKeyCode.PicoTouchPadDown,
            VLKeyCode.PicoVolumeUp,
            VLKeyCode.PicoVolumeDown,
            VLKeyCode.PicoKeyApp,
            VLKeyCode.PicoKeyTrigger
        };
    }


    /// <summary>
    /// Rebuilds the static table with one row per code, each binding a VLKeyCode and the name at
    /// the same PicoKeyName index to the current m_MainController. It must run again whenever the
    /// index changes, because each PicoDataWarp keeps its own copy of the int.
    /// </summary>
    private void SetKeyDicValue()
    {
        keyCodeInfos.Clear();

        // The centre and the four direction codes all bind TOUCHPAD; the H_VPress methods tell the
        // directions apart through vlKeyToTouchKey or stringKeyToTouchKey.
        keyCodeInfos.Add(new PicoGoblinKeyCodeInfo(VLKeyCode.PicoTouchPad, SRVLKeyName.PicoKeyName[0],new PicoDataWarp(m_MainController, Pvr_KeyCode.TOUCHPAD)));
        keyCodeInfos.Add(new PicoGoblinKeyCodeInfo(VLKeyCode.PicoTouchPadLeft, SRVLKeyName.PicoKeyName[1], new PicoDataWarp(m_MainController, Pvr_KeyCode.TOUCHPAD)));
        keyCodeInfos.Add(new PicoGoblinKeyCodeInfo(VLKeyCode.PicoTouchPadRight,SRVLKeyName.PicoKeyName[2],new PicoDataWarp(m_MainController, Pvr_KeyCode.TOUCHPAD)));
        keyCodeInfos.Add(new PicoGoblinKeyCodeInfo(VLKeyCode.PicoTouchPadUp,SRVLKeyName.PicoKeyName[3],new PicoDataWarp(m_MainController, Pvr_KeyCode.TOUCHPAD)));
        keyCodeInfos.Add(new PicoGoblinKeyCodeInfo(VLKeyCode.PicoTouchPadDown,SRVLKeyName.PicoKeyName[4],new PicoDataWarp(m_MainController, Pvr_KeyCode.TOUCHPAD)));


        // Volume, App and Trigger each bind their own SDK key, so GetKey, GetKeyDown and GetKeyUp
        // read them straight from the SDK.
        keyCodeInfos.Add(new PicoGoblinKeyCodeInfo(VLKeyCode.PicoVolumeUp,SRVLKeyName.PicoKeyName[5],new PicoDataWarp(m_MainController, Pvr_KeyCode.VOLUMEUP)));
        keyCodeInfos.Add(new PicoGoblinKeyCodeInfo(VLKeyCode.PicoVolumeDown,SRVLKeyName.PicoKeyName[6], new PicoDataWarp(m_MainController, Pvr_KeyCode.VOLUMEDOWN)));

        keyCodeInfos.Add(new PicoGoblinKeyCodeInfo(VLKeyCode.PicoKeyApp,SRVLKeyName.PicoKeyName[7],new PicoDataWarp(m_MainController, Pvr_KeyCode.APP)));
        keyCodeInfos.Add(new PicoGoblinKeyCodeInfo(VLKeyCode.PicoKeyTrigger,SRVLKeyName.PicoKeyName[8],new PicoDataWarp(m_MainController, Pvr_KeyCode.TRIGGER)));

    }
    

    /// <summary>
    /// Returns the first row whose name equals skeycode, or null when none does, since List.Find
    /// returns the default of a class type.
    /// </summary>
    private PicoGoblinKeyCodeInfo GetKeyCodeInfo(string skeycode)
    {
        return keyCodeInfos.Find(v => v.skeycode == skeycode);
    }

    /// <summary>
    /// Same lookup, matched on the VLKeyCode.
    /// </summary>
    private PicoGoblinKeyCodeInfo GetKeyCodeInfo(VLKeyCode vkeycode)
    {
        return keyCodeInfos.Find(v => v.vkeycode == vkeycode);
    }

    /// <summary>
    /// Called each frame from MinoLixPicoGoblinInput.Update. GetMainHandeIndex is called once for
    /// the comparison and again for the stored value. When the two differ, as on the first call
    /// after construction, the table is rebuilt so every binding carries the new index.
    /// </summary>
    public void UpdateControllerHandleState()
    {
        if (m_MainController != GetMainHandeIndex())
        {
            m_MainController = GetMainHandeIndex();
            SetKeyDicValue();
        };
    }


    /// <summary>
    /// Gets the any key down.
    /// </summary>
    /// <returns><c>true</c>, if any key down was gotten, <c>false</c> otherwise.</returns>
    public bool GetAnyKeyDown()
    {
        // ORs the down state of every listed code with no early exit. All five touchpad codes
        // query TOUCHPAD on the same controller, so a press anywhere on the pad counts whatever
        // its direction. Codes without a binding, as before the first Update, are skipped.
        bool anyDown = false;
        foreach (var key in picoKeyCodeList)
        {
            PicoDataWarp picoButton = GetPicoButton(key);
            if (picoButton == null)
                continue;

            anyDown |= Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(picoButton.m_controllerIndex, picoButton.m_key);
        }

        return anyDown;
    }

    /// <summary>
    /// 获取任何当前的按键
    /// </summary>
    /// <returns><c>true</c>, if any was gotten, <c>false</c> otherwise.</returns>
    public bool GetAny()
    {
        // Same walk as GetAnyKeyDown but with held state; an empty list or an empty table gives
        // false.
        bool anyHeld = false;
        foreach (var key in picoKeyCodeList)
        {
            PicoDataWarp picoButton = GetPicoButton(key);
            if (picoButton == null)
                continue;

            anyHeld |= Pvr_UnitySDKAPI.Controller.UPvr_GetKey(picoButton.m_controllerIndex, picoButton.m_key);
        }
        return anyHeld;
    }

    
    
    /// <summary>
    /// 获取按键按下
    /// </summary>
    /// <returns><c>true</c>, if key down was gotten, <c>false</c> otherwise.</returns>
    public bool GetKeyDown(VLKeyCode key)
    {
        //  判断是不是TouchPad方向键
        PicoDataWarp value;
        // Direction codes answer here: true only when the pad went down this frame and the
        // reported click matches the code's direction. For any other code this gives false and
        // leaves value set to its binding for the checks below.
        if (H_VPressDown(key, out value))
            return true;

        // A null value means the code has no binding, either because it is unknown or because the
        // table hasn't been built yet.
        if (value == null)
        {
            return false;
        }
        
        else if (value.m_key == Pvr_KeyCode.TOUCHPAD)
            return false;

        // Reached only by keys bound to something other than TOUCHPAD. Touchpad codes are decided
        // only by H_VPressDown, which recognises just the four directions.
        return Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(value.m_controllerIndex, value.m_key);
    }


    /// <summary>
    /// 获取键
    /// </summary>
    /// <returns><c>true</c>, if key was gotten, <c>false</c> otherwise.</returns>
    public bool GetKey(VLKeyCode key)
    {
        //  判断是不是TouchPad方向键
        PicoDataWarp value;
        // Same order as GetKeyDown(VLKeyCode) but with held state: the direction test first, then
        // false for unbound and TOUCHPAD keys, then the SDK key.
        if (H_VPress(key, out value))
            return true;

        if (value == null)
        {
            return false;
        }
        
        else if (value.m_key == Pvr_KeyCode.TOUCHPAD)
            return false;

        return Pvr_UnitySDKAPI.Controller.UPvr_GetKey(value.m_controllerIndex, value.m_key);
    }


    /// <summary>
    /// 获取键弹起
    /// </summary>
    /// <returns><c>true</c>, if key up was gotten, <c>false</c> otherwise.</returns>
    public bool GetKeyUp(VLKeyCode key)
    {
        //  判断是不是TouchPad方向键
        PicoDataWarp value;
        // Same order as GetKeyDown(VLKeyCode) but with release state.
        if (H_VPressUp(key,  out value))
            return true;

        if (value == null)
        {
            return false;
        }
        
        else if (value.m_key == Pvr_KeyCode.TOUCHPAD)
            return false;


        return Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(value.m_controllerIndex, value.m_key);
    }


    /// <summary>
    /// 按键按下
    /// </summary>
    /// <returns><c>true</c>, if key down was gotten, <c>false</c> otherwise.</returns>
    public bool GetKeyDown(string key)
    {
        PicoDataWarp value;
        // String form of the same flow. A name finds a binding only if it equals a name taken from
        // SRVLKeyName.PicoKeyName, and it counts as a direction only if it is also one of the
        // literal keys in stringKeyToTouchKey.
        if (H_VPressDown(key, out value))
            return true;

        if (value == null)
        {
            return false;
        }

        else if (value.m_key == Pvr_KeyCode.TOUCHPAD)
            return false;

        return Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(value.m_controllerIndex, value.m_key);
    }


    /// <summary>
    /// Gets the key.
    /// </summary>
    /// <returns><c>true</c>, if key was gotten, <c>false</c> otherwise.</returns>
    public bool GetKey(string key)
    {
        PicoDataWarp value;
        // String form of GetKey(VLKeyCode), with the same order of checks.
        if (H_VPress(key, out value))
            return true;

        if (value == null)
        {
            return false;
        }

        else if (value.m_key == Pvr_KeyCode.TOUCHPAD)
            return false;


        return Pvr_UnitySDKAPI.Controller.UPvr_GetKey(value.m_controllerIndex, value.m_key);
    }


    /// <summary>
    /// 按键弹起
    /// </summary>
    /// <returns><c>true</c>, if key up was gotten, <c>false</c> otherwise.</returns>
    public bool GetKeyUp(string key)
    {
        PicoDataWarp value;
        // String form of GetKeyUp(VLKeyCode), with the same order of checks.
        if (H_VPressUp(key, out value))
            return true;

        if (value == null)
        {
            return false;
        }
        
        else if (value.m_key == Pvr_KeyCode.TOUCHPAD)
            return false;


        return Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(value.m_controllerIndex, value.m_key);
    }


    /// <summary>
    /// Gets the pico button.
    /// </summary>
    /// <returns>The pico button.</returns>
    /// <param name="key">Key.</param>
    public PicoDataWarp GetPicoButton(VLKeyCode key)
    {
        // Linear scan of the table that returns the first binding for the code, or null when there
        // is none; every caller treats null as not pressed.
        int count = keyCodeInfos.Count;
        for (int i = 0; i < count; i++)
        {
            if (keyCodeInfos[i].vkeycode == key)
            {
                return keyCodeInfos[i].picodatawrap;
            }
        }
        return null;
    }


    /// <summary>
    /// Gets the pico button.
    /// </summary>
    /// <returns>The pico button.</returns>
    /// <param name="key">Key.</param>
    public PicoDataWarp GetPicoButton(string key)
    {
        // Same scan matched on the name; string == compares ordinally and is case-sensitive.
        int count = keyCodeInfos.Count;
        for (int i = 0; i < count; i++)
        {
            if (keyCodeInfos[i].skeycode == key)
            {
                return keyCodeInfos[i].picodatawrap;
            }
        }
        return null;
    }

    /// <summary>
    /// Direction each touchpad code stands for; PicoTouchPad itself has no entry, so only these
    /// four codes can pass the direction test.
    /// </summary>
    private Dictionary<VLKeyCode, Pvr_UnitySDKAPI.TouchPadClick> vlKeyToTouchKey = new Dictionary<VLKeyCode, Pvr_UnitySDKAPI.TouchPadClick>() 
    {
        {VLKeyCode.PicoTouchPadDown, Pvr_UnitySDKAPI.TouchPadClick.ClickDown},
        {VLKeyCode.PicoTouchPadUp , Pvr_UnitySDKAPI.TouchPadClick.ClickUp},
        {VLKeyCode.PicoTouchPadLeft,Pvr_UnitySDKAPI.TouchPadClick.ClickLeft},
        {VLKeyCode.PicoTouchPadRight,Pvr_UnitySDKAPI.TouchPadClick.ClickRight}
    };

    /// <summary>
    /// Same mapping keyed by literal name. A string direction query reaches it only if these
    /// strings equal the matching SRVLKeyName.PicoKeyName entries.
    /// </summary>
    private Dictionary<string, Pvr_UnitySDKAPI.TouchPadClick> stringKeyToTouchKey = new Dictionary<string, Pvr_UnitySDKAPI.TouchPadClick>()
    {
        {"pico_TouchPadDown",Pvr_UnitySDKAPI.TouchPadClick.ClickDown },
        {"pico_TouchPadUp",Pvr_UnitySDKAPI.TouchPadClick.ClickUp },
        {"pico_TouchPadLeft",Pvr_UnitySDKAPI.TouchPadClick.ClickLeft },
        {"pico_TouchPadRight",Pvr_UnitySDKAPI.TouchPadClick.ClickRight }

    };

    /// <summary>
    /// 检查是否按键按下
    /// </summary>
    /// <returns><c>true</c>, if press down was HVed, <c>false</c> otherwise.</returns>
    /// <param name="keycode">Keycode.</param>
    /// <param name="value">Value.</param>
    private bool H_VPressDown(string keycode, out PicoDataWarp value)
    {
        // The binding is returned through value even when the result is false, so callers can tell
        // an unbound key from a bound one that didn't fire.
        PicoDataWarp picoButton = GetPicoButton(keycode);
        value = picoButton;
        if (picoButton == null)
            return false;

        // The pad's down state is read on the key's controller for every key, not only touchpad
        // codes. A non-direction key then fails the ContainsKey test and returns false, leaving
        // the caller to query its own button.
        if (Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(picoButton.m_controllerIndex, Pvr_KeyCode.TOUCHPAD))
        {
            Pvr_UnitySDKAPI.TouchPadClick touchPadClick = Pvr_UnitySDKAPI.Controller.UPvr_GetTouchPadClick(picoButton.m_controllerIndex);

            // None means the SDK reports no direction for this press, so no direction code fires.
            if (touchPadClick != Pvr_UnitySDKAPI.TouchPadClick.None)
            {
                if (!stringKeyToTouchKey.ContainsKey(keycode)) return false;
                int targetTouchkey = (int)stringKeyToTouchKey[keycode];

                // Each case compares the reported click with the mapped one. For pico_TouchPadLeft
                // the target is ClickLeft: a ClickRight report takes the ClickRight case and
                // returns false, while a ClickLeft report returns true. Any other click value
                // leaves the switch and reaches false.
                switch (touchPadClick)
                {
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickUp:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickUp;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickDown:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickDown;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickRight:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickRight;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickLeft:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickLeft;
                }
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// 检查是否按键按下
    /// </summary>
    /// <returns><c>true</c>, if press down was HVed, <c>false</c> otherwise.</returns>
    /// <param name="keycode">Keycode.</param>
    /// <param name="value">Value.</param>
    private bool H_VPressDown(VLKeyCode keycode, out PicoDataWarp value)
    {
        // Same steps as the string form, but the direction is looked up by code in
        // vlKeyToTouchKey.
        PicoDataWarp picoButton = GetPicoButton(keycode);
        value = picoButton;
        if (picoButton == null)
            return false;

        if (Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(picoButton.m_controllerIndex, Pvr_KeyCode.TOUCHPAD))
        {
            Pvr_UnitySDKAPI.TouchPadClick touchPadClick = Pvr_UnitySDKAPI.Controller.UPvr_GetTouchPadClick(picoButton.m_controllerIndex);

            if (touchPadClick != Pvr_UnitySDKAPI.TouchPadClick.None)
            {
                if (!vlKeyToTouchKey.ContainsKey(keycode)) return false;
                int targetTouchkey = (int)vlKeyToTouchKey[keycode];

                switch (touchPadClick)
                {
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickUp:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickUp;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickDown:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickDown;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickRight:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickRight;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickLeft:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickLeft;
                }
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Hs the v press.
    /// </summary>
    /// <returns><c>true</c>, if v press was hed, <c>false</c> otherwise.</returns>
    /// <param name="keycode">Keycode.</param>
    /// <param name="value">Value.</param>
    private bool H_VPress(string keycode, out PicoDataWarp value)
    {
        PicoDataWarp picoButton = GetPicoButton(keycode);
        value = picoButton;
        if (picoButton == null)
            return false;

        // Uses the pad's held state, so a direction code stays true on each frame that the pad is
        // held and the click reads that direction.
        if (Pvr_UnitySDKAPI.Controller.UPvr_GetKey(picoButton.m_controllerIndex, Pvr_KeyCode.TOUCHPAD))
        {
            Pvr_UnitySDKAPI.TouchPadClick touchPadClick = Pvr_UnitySDKAPI.Controller.UPvr_GetTouchPadClick(picoButton.m_controllerIndex);

            if (touchPadClick != Pvr_UnitySDKAPI.TouchPadClick.None)
            {
                if (!stringKeyToTouchKey.ContainsKey(keycode)) return false;
                int targetTouchkey = (int)stringKeyToTouchKey[keycode];

                switch (touchPadClick)
                {
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickUp:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickUp;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickDown:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickDown;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickRight:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickRight;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickLeft:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickLeft;
                }
            }
            return false;
        }

        return false;
    }


    /// <summary>
    /// Hs the v press.
    /// </summary>
    /// <returns><c>true</c>, if v press was hed, <c>false</c> otherwise.</returns>
    /// <param name="keycode">Keycode.</param>
    /// <param name="value">Value.</param>
    private bool H_VPress(VLKeyCode keycode, out PicoDataWarp value)
    {
        // Same held-state test as the string form, keyed by code.
        PicoDataWarp picoButton = GetPicoButton(keycode);
        value = picoButton;
        if (picoButton == null)
            return false;

        if (Pvr_UnitySDKAPI.Controller.UPvr_GetKey(picoButton.m_controllerIndex, Pvr_KeyCode.TOUCHPAD))
        {
            Pvr_UnitySDKAPI.TouchPadClick touchPadClick = Pvr_UnitySDKAPI.Controller.UPvr_GetTouchPadClick(picoButton.m_controllerIndex);

            if (touchPadClick != Pvr_UnitySDKAPI.TouchPadClick.None)
            {
                if (!vlKeyToTouchKey.ContainsKey(keycode)) return false;
                int targetTouchkey = (int)vlKeyToTouchKey[keycode];

                switch (touchPadClick)
                {
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickUp:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickUp;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickDown:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickDown;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickRight:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickRight;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickLeft:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickLeft;
                }
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Hs the v press up.
    /// </summary>
    /// <returns><c>true</c>, if v press up was hed, <c>false</c> otherwise.</returns>
    /// <param name="keycode">Keycode.</param>
    /// <param name="value">Value.</param>
    private bool H_VPressUp(string keycode, out PicoDataWarp value)
    {
        PicoDataWarp picoButton = GetPicoButton(keycode);
        value = picoButton;
        if (picoButton == null)
            return false;

        // Uses the release edge; the click direction read on that same frame decides which
        // direction code reports up.
        if (Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(picoButton.m_controllerIndex, Pvr_KeyCode.TOUCHPAD))
        {
            Pvr_UnitySDKAPI.TouchPadClick touchPadClick = Pvr_UnitySDKAPI.Controller.UPvr_GetTouchPadClick(picoButton.m_controllerIndex);

            if (touchPadClick != Pvr_UnitySDKAPI.TouchPadClick.None)
            {
                if (!stringKeyToTouchKey.ContainsKey(keycode)) return false;
                int targetTouchkey = (int)stringKeyToTouchKey[keycode];

                switch (touchPadClick)
                {
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickUp:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickUp;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickDown:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickDown;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickRight:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickRight;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickLeft:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickLeft;
                }
            }

            return false;
        }

        return false;
    }


    /// <summary>
    /// Hs the v press up.
    /// </summary>
    /// <returns><c>true</c>, if v press up was hed, <c>false</c> otherwise.</returns>
    /// <param name="keycode">Keycode.</param>
    /// <param name="value">Value.</param>
    private bool H_VPressUp(VLKeyCode keycode, out PicoDataWarp value)
    {
        // Same release test as the string form, keyed by code.
        PicoDataWarp picoButton = GetPicoButton(keycode);
        value = picoButton;
        if (picoButton == null)
            return false;

        if (Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(picoButton.m_controllerIndex, Pvr_KeyCode.TOUCHPAD))
        {
            Pvr_UnitySDKAPI.TouchPadClick touchPadClick = Pvr_UnitySDKAPI.Controller.UPvr_GetTouchPadClick(picoButton.m_controllerIndex);

            if (touchPadClick != Pvr_UnitySDKAPI.TouchPadClick.None)
            {
                if (!vlKeyToTouchKey.ContainsKey(keycode)) return false;
                int targetTouchkey = (int)vlKeyToTouchKey[keycode];

                switch (touchPadClick)
                {
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickUp:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickUp;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickDown:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickDown;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickRight:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickRight;
                    case Pvr_UnitySDKAPI.TouchPadClick.ClickLeft:
                        return targetTouchkey == (int)Pvr_UnitySDKAPI.TouchPadClick.ClickLeft;
                }
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Gets the v lkey code.
    /// </summary>
    /// <returns>The v lkey code.</returns>
    public List<VLKeyCode> GetVLKeyCode()
    {
        // Returns the live list, not a copy. MinoLixPicoGoblinInput copies it with ToArray.
        return picoKeyCodeList;
    }

    /// <summary>
    /// Sets the pc key code.
    /// </summary>

    public void SetPCKeyCode()
    {
        // Passes the current list to SRVLKeyName, so it has to follow InitKeyCodeList, as in Init,
        // or the list passed is empty.
        SRVLKeyName.Instance.AddPCKeyCode(picoKeyCodeList);
    }

    /// <summary>
    /// Starts with no hand (-1), no controller cache and an empty code list; the bindings live in
    /// the static table, not in the instance.
    /// </summary>
    public PicoGoblinDevice()
    {
        m_MainController = -1;
        m_TrackObj = null;
        picoKeyCodeList = new List<VLKeyCode>();
    }

    // 同步方向键的值
    private static List<PicoGoblinKeyCodeInfo> keyCodeInfos = new List<PicoGoblinKeyCodeInfo>();
}

/// <summary>
/// One SDK binding: a controller index and the Pvr_KeyCode to query on it; the five touchpad rows
/// all share TOUCHPAD.
/// </summary>
public class PicoDataWarp
{
    public int m_controllerIndex;//  枚举值
    public Pvr_KeyCode m_key;

    public PicoDataWarp(int controllerIndex, Pvr_KeyCode key)
    {
        this.m_controllerIndex = controllerIndex;
        this.m_key = key;
    }
}

/// <summary>
/// The same key "MinoLixPicoGoblinInput" is used to resolve the main input and the gamepad from
/// the container.
/// </summary>
[RegisterAttribute(typeof(IMinoLixInputBase), "MinoLixPicoGoblinInput")]
public class MinoLixPicoGoblinInput : IMinoLixInputBase
{
    /// <summary>
    /// Replaces every part of the active manager with the main input resolved under this class's
    /// key. It then fills the key list and, through the unityKeyCodeSurpport setter, registers that
    /// list with SRVLKeyName. With no active manager, only the key setup runs.
    /// </summary>
    public void Init()
    {
        IMinoLixPartsManager activeDevicePartManager = SRVLInputManager.GetActiveDevicePartManager();
        if (activeDevicePartManager != null)
        {
            // Clearing drops parts from any earlier device, including a gamepad already added, so
            // a gamepad made by CreateGamePad before Init is removed here.
            activeDevicePartManager.ClearDevicePartList();
            IMinoLixMainInput value = DependencyInjection.Container.ResolveKeyed<IMinoLixMainInput>("MinoLixPicoGoblinInput");
            activeDevicePartManager.AddDevicePart<IMinoLixMainInput>(value);
        }
        PicoGoblinDevice.Instance.InitKeyCodeList();
        unityKeyCodeSurpport = true;
    }

    public bool anyKey
    {
        get
        {
            // Held state of every listed code, touchpad codes included whatever their direction.
            return PicoGoblinDevice.Instance.GetAny();
        }
    }

    public bool anyKeyDown
    {
        get
        {
            return PicoGoblinDevice.Instance.GetAnyKeyDown();
        }
    }

    public Vector2 compositionCursorPos
    {
        get
        {
            return Input.compositionCursorPos;
        }

        set
        {
            Input.compositionCursorPos = value;
        }
    }

    public string compositionString
    {
        get
        {
            return Input.compositionString;
        }
    }

    public IMinoLixMainInput deviceMainInput
    {
        get
        {
            // The part is cached on the first non-null result and never refreshed, so if Init
            // later swaps the main input the old part is still returned. While no manager or part
            // exists, each read tries again.
            if (m_vrDeviceCamera == null)
            {
                IMinoLixPartsManager activeDevicePartManager = SRVLInputManager.GetActiveDevicePartManager();
                if (activeDevicePartManager != null)
                    m_vrDeviceCamera = activeDevicePartManager.GetDevicePartByType<IMinoLixMainInput>();
            }
            return m_vrDeviceCamera;
        }
    }

    public Gyroscope gyro
    {
        get
        {
            return Input.gyro;
        }
    }

    public bool IsGamePadSupport
    {
        get
        {
            return true;
        }
    }

    public bool IsMouseSupport
    {
        get
        {
            return true;
        }
    }

    public bool IsVRDeviceCameraSupport
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Reports no mouse and zero scroll, while ScreenPointPosition still reads Input.mousePosition.
    /// </summary>
    public bool mousePresent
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
            return new Vector2(0, 0);
        }
    }

    public bool multiTouchEnabled
    {
        get
        {
            return Input.multiTouchEnabled;
        }
        set
        {
            Input.multiTouchEnabled = value;
        }
    }

    public Vector3 ScreenPointPosition
    {
        get
        {
            return Input.mousePosition;
        }
    }

    public int touchCount
    {
        get
        {
            // No touch input is exposed: the count is 0, and touches, GetTouch and touchSupported
            // give null, null and false.
            return 0;
        }
    }

    public SRTouch[] touches
    {
        get
        {
            return null;
        }
    }

    public bool touchSupported
    {
        get
        {
            return false;
        }
    }

    public bool unityKeyCodeSurpport
    {
        // Write-only: true registers the key list through SetPCKeyCode, and false does nothing.
        set
        {
            if (value)
                PicoGoblinDevice.Instance.SetPCKeyCode();
        }
    }

    public string VRSdkName
    {
        get
        {
            return "None";
        }
    }

    /// <summary>
    /// Builds the single gamepad with ID 1, gives it an initialised SRPointer3DRaycaster, and
    /// registers it in place of an earlier pad with that ID. Both callbacks are optional and
    /// receive 1.
    /// </summary>
    public void CreateGamePad(Action<int> OnPreCreateGamePadFinish, Action<int> OnAfterCreateGamePadFinish)
    {
        if (OnPreCreateGamePadFinish == null)
        {
        }
        else
        {
            OnPreCreateGamePadFinish.Invoke(1);
        }

        IMinoLixGamePad gamepad = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("MinoLixPicoGoblinInput");
        gamepad.ID = 1;
        // An existing raycaster on the resolved object is reused, so repeated calls don't stack
        // components.
        SRPointer3DRaycaster raycaster = gamepad.gameobject.GetComponent<SRPointer3DRaycaster>();
        if (null == raycaster)
            raycaster = gamepad.gameobject.AddComponent<SRPointer3DRaycaster>();

        raycaster.Init();

        // Looked up before the new pad is added, so it finds an earlier pad with ID 1 if one
        // exists; only the first such pad is removed.
        IMinoLixGamePad targetGamepad = GetGamePad(1);
        IMinoLixPartsManager activeDevicePartManager = SRVLInputManager.GetActiveDevicePartManager();
        if (activeDevicePartManager != null)
        {
            if (null != targetGamepad)
            {
                activeDevicePartManager.RemoveDevicePart(targetGamepad as IMinoLixPart);
            }
            // With no active manager the pad is built and initialised but never registered, so
            // GetGamePad and Update don't see it.
            activeDevicePartManager.AddDevicePart<IMinoLixGamePad>(gamepad);
        }

        if (OnAfterCreateGamePadFinish == null)
            return;

        OnAfterCreateGamePadFinish.Invoke(1);
    }

    public int GetControllerIndex(Transform target)
    {
        // Gives 1 for the cached main-hand transform and -1 for anything else, which ties the hand
        // to the gamepad ID used by CreateGamePad.
        if (target == PicoGoblinDevice.Instance.mainHandPos)
            return 1;
        else
            return -1;
    }

 

    public IMinoLixCamera GetDeviceCamera()
    {
        return null;
    }

    /// <summary>
    /// Returns the first gamepad part whose ID matches, or null when none does or there is no
    /// active manager.
    /// </summary>
    public IMinoLixGamePad GetGamePad(int index)
    {
        IMinoLixPartsManager activeDevicePartManager = SRVLInputManager.GetActiveDevicePartManager();
        if (activeDevicePartManager != null)
        {
            List<IMinoLixPart> deviceParts = activeDevicePartManager.GetDevicePartsByType<IMinoLixGamePad>();
            foreach (IMinoLixPart part in deviceParts)
            {
                IMinoLixGamePad gamepad = part as IMinoLixGamePad;
                if (gamepad.ID == index)
                {
                    return gamepad;
                }
            }
        }
        return null;
    }

    public bool GetKey(string keyName)
    {
        return PicoGoblinDevice.Instance.GetKey(keyName);
    }

    public bool GetKey(VLKeyCode key)
    {
        return PicoGoblinDevice.Instance.GetKey(key);
    }

    public bool GetKeyDown(string keyName)
    {
        return PicoGoblinDevice.Instance.GetKeyDown(keyName);
    }

    public bool GetKeyDown(VLKeyCode key)
    {
        return PicoGoblinDevice.Instance.GetKeyDown(key);
    }

    public bool GetKeyUp(string keyName)
    {
        return PicoGoblinDevice.Instance.GetKeyUp(keyName);
    }

    public bool GetKeyUp(VLKeyCode key)
    {
        return PicoGoblinDevice.Instance.GetKeyUp(key);
    }

    public SRTouch GetTouch(int index)
    {
        return null;
    }

    public VLKeyCode[] GetVLKeyCode()
    {
        // Copies the device's live list, so callers can't change it through the result.
        return PicoGoblinDevice.Instance.GetVLKeyCode().ToArray();
    }
    public void UInit()
    {

    }

    /// <summary>Without a part layout the device starts the same way: its own parts are all it has.</summary>
    public void InitDefault()
    {
        Init();
    }

    public bool Is3DRenderingSupport
    {
        get
        {
            return false;
        }
    }
    private Dictionary<int, IMinoLixGamePad> _dicGamePads { get; set; } = new Dictionary<int, IMinoLixGamePad>();
    private List<VLKeyCode> keyCodes = new List<VLKeyCode>();
    /// <summary>
    /// Holds the main-input part cached by deviceMainInput.
    /// </summary>
    private IMinoLixMainInput m_vrDeviceCamera = null;
    public void Update()
    {
        // Controller and key table are refreshed before any pad's Process runs, so key queries
        // made later in the frame use this frame's hand index.
        PicoGoblinDevice.Instance.UpdateControllerHandleState();
        IMinoLixPartsManager activeDevicePartManager = SRVLInputManager.GetActiveDevicePartManager();
        if (activeDevicePartManager != null)
        {
            List<IMinoLixPart> gamePads = activeDevicePartManager.GetDevicePartsByType<IMinoLixGamePad>();
            foreach (IMinoLixPart part in gamePads)
            {
                IMinoLixGamePad gamepad = part as IMinoLixGamePad;
                gamepad.Process();
            }
        }
    }

    public bool GetKeys(VLKeyCode[] keyList, out VLKeyCode keyCode)
    {
        keyCode = (VLKeyCode)0;
        return false;
    }

    public bool GetKeysDown(VLKeyCode[] keyList, out VLKeyCode keyCode)
    {
        keyCode = (VLKeyCode)0;
        return false;
    }

    public bool GetKeysUp(VLKeyCode[] keyList, out VLKeyCode keyCode)
    {
        keyCode = (VLKeyCode)0;
        return false;
    }
}



/// <summary>
/// One table row linking a VLKeyCode and its string name to a PicoDataWarp; GetPicoButton matches
/// on either field.
/// </summary>
public class PicoGoblinKeyCodeInfo
{
    public VLKeyCode vkeycode;
    public string skeycode;
    public PicoDataWarp picodatawrap;

    public PicoGoblinKeyCodeInfo(VLKeyCode vkeycode, string skeycode, PicoDataWarp picodatawrap)
    {
        this.vkeycode = vkeycode;
        this.skeycode = skeycode;
        this.picodatawrap = picodatawrap;
    }

}
