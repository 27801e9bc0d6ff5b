/*
 * Routes key queries for CYNETEC controllers through the shared SRZTVRDevice. NoloDeviceDataWarp
 * is the controller-and-button pair stored in that device's key table. SRNoloKeyCode is the keyed
 * container registration: its constructor builds the device's key lists, and its methods forward
 * each key query to the device. Pointer-style inputs do not come from the controllers: no mouse is
 * reported, the scroll delta is zero, and composition text and the gyroscope come from Unity's
 * Input.
 */
using System.Collections.Generic;
using Autofac;
using UnityEngine;
using SRInputDeviceLib;

namespace MinoLixCYNETECLib
{
    /// <summary>
    /// Pairs a controller index (1 for left, 2 for right in s_codeinfosList) with a button. The
    /// index is later cast to CYNETECDeviceType.
    /// </summary>
    public class NoloDeviceDataWarp
    {
        public int controlIndex;

        public CYNETECButtonID cynetecButtonId;

        public NoloDeviceDataWarp(int controlIndex, CYNETECButtonID key)
        {
            this.controlIndex = controlIndex;
            cynetecButtonId = key;
        }
    }
    
    
    /// <summary>
    ///     ZTVR的KeyCode管理
    /// </summary>
    [Register(typeof(SRInputDeviceLib.IMinoLixKeyCode), "MinoLixCYNETECInput")]
    class SRNoloKeyCode : SRInputDeviceLib.IMinoLixKeyCode,IMinoLixPart
    {
        private readonly List<SRInputDeviceLib.VLKeyCode> _noloKeyCodeList = new List<SRInputDeviceLib.VLKeyCode>();
        
        
        /// <summary>
        /// Building the key lists at construction lets keyCodes and anyKey work as soon as the
        /// container creates this object.
        /// </summary>
        public SRNoloKeyCode( Autofac.IContainer container)
        {
            Init();
        }

        /// <summary>
        /// Rebuilds rather than appends, since InitKeyCodeList clears the shared lists first.
        /// </summary>
        public void Init()
        {
            SRZTVRDevice.Inst.InitKeyCodeList();
        }

        /// <summary>
        ///     执行是否按下任一按键检测的时候，遍历的按键列表
        /// </summary>
        public List<SRInputDeviceLib.VLKeyCode> keyCodes
        {
            // The device's live list covering both hands, not a copy.
            get { return SRZTVRDevice.Inst.GetVLKeyCode(); }
        }

        /// <summary>
        ///     是否有任一按键按下
        /// </summary>
        public virtual bool anyKey
        {
            get
            {
                // Scans left and right keys together and stops at the first held key; an empty
                // list, as before InitKeyCodeList, gives false.
                for (int i = 0; i < keyCodes.Count; i++)
                {
                    SRInputDeviceLib.VLKeyCode keyCode = keyCodes[i];
                    if (SRZTVRDevice.Inst.GetKey(keyCode))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        ///     是否有任一按键按下
        /// </summary>
        public virtual bool anyKeyDown
        {
            get
            {
                // Same scan as anyKey, but asking for the down state instead of the held state.
                for (int i = 0; i < keyCodes.Count; i++)
                {
                    SRInputDeviceLib.VLKeyCode keyCode = keyCodes[i];
                    if (SRZTVRDevice.Inst.GetKeyDown(keyCode))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        ///     获取当前组合键
        /// </summary>
        public virtual string compositionString
        {
            get { return Input.compositionString; }
        }


        /// <summary>
        ///     陀螺仪对象
        /// </summary>
        public virtual Gyroscope gyro
        {
            get { return Input.gyro; }
        }

        public virtual bool mousePresent
        {
            // The controller input reports no mouse.
            get { return false; }
        }

        public Vector2 mouseScrollDelta
        {
            // A new zero vector on every read, because the controllers supply no scroll.
            get { return new Vector2(); }
        }

        /// <summary>
        ///     检查是否有对应的按键按下
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public bool GetKey(string keyName)
        {
            // Names not in the device's table give false.
            return SRZTVRDevice.Inst.GetKey(keyName);
        }

        /// <summary>
        ///     检查是否有对应的按键按下
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetKey(SRInputDeviceLib.VLKeyCode key)
        {
            return SRZTVRDevice.Inst.GetKey(key);
        }

        /// <summary>
        /// 检查是否有对应的按键触发
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public bool GetKeyDown(string keyName)
        {
            return SRZTVRDevice.Inst.GetKeyDown(keyName);
        }

        /// <summary>
        ///     检查是否有对应的按键触发
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetKeyDown(SRInputDeviceLib.VLKeyCode key)
        {
            return SRZTVRDevice.Inst.GetKeyDown(key);
        }

        /// <summary>
        /// 检查是否有对应的按键释放
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public bool GetKeyUp(string keyName)
        {
            return SRZTVRDevice.Inst.GetKeyUp(keyName);
        }

        /// <summary>
        ///     检查是否有对应的按键释放
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetKeyUp(SRInputDeviceLib.VLKeyCode key)
        {
            return SRZTVRDevice.Inst.GetKeyUp(key);
        }

    }
}
