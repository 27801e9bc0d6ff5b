/*
 * Derives named axes from mouse motion. Each SRMouseMoveInfo watches one axis (0 for horizontal
 * movement, 1 for vertical movement, 2 for the scroll wheel) and recomputes value and rawValue on
 * every update by comparing the current mouse position with the one stored at the previous update.
 * Cursor lock state is tracked so that lock changes and a locked cursor do not produce jumps. An
 * optional activekey limits output to frames where that key is held. The component advances every
 * entry through process from OnUpdate and reports nothing while touches are active.
 */
using System.Collections.Generic;
using UnityEngine;
using Autofac;
using LitJson;
using SRInputDeviceLib;

namespace SRInputEventSystemLib
{
    internal class SRMouseMoveInfo
    {
        public string axisName;
        public int axis;
        public float value;
        public float rawValue;
        public float sensitivity;
        public VLKeyCode activekey;

        /// <summary>
        /// Mouse position from the previous update, used as the origin for the next delta.
        /// </summary>
        Vector3 oldpos = Vector3.zero;
        /// <summary>
        /// True while there is no usable previous position, that is, before the first update and
        /// after focus loss. Deltas are not applied while it is set.
        /// </summary>
        bool flameflg = true;
        /// <summary>
        /// Lock mode seen at the end of the previous update, compared with the current mode to
        /// detect lock changes.
        /// </summary>
        CursorLockMode _preLockMode;
        ISRCursor cursor;

        public SRMouseMoveInfo(string axisName, int axis, float sensitivity, VLKeyCode activekey = 0)
        {
            this.axisName = axisName;
            this.axis = axis;
            this.sensitivity = sensitivity;
            this.activekey = activekey;
        }

        public void Update()
        {
            MouseMovement();        
        }

        /// <summary>
        /// Does nothing without a mouse. With no current mouse position it returns early, leaving
        /// value, rawValue and oldpos as they were.
        /// </summary>
        void MouseMovement()
        {
            if (SRVLInputManager.mousePresent)
            {
                int _mousedrag = 0;

                if (!SRVLInputManager.mousePosition.HasValue)
                {
                    return;
                }

                // Losing focus re-bases oldpos and zeroes the output, so regaining focus starts
                // from a fresh position.
                if (!Application.isFocused)
                {
                    oldpos = SRVLInputManager.mousePosition.Value;
                    flameflg = true;
                    value = rawValue = 0;
                    return;
                }                              
                

                if (cursor == null)
                {
                    cursor = SRVLInputManager.GetSRCursor();
                }

                if (cursor != null)
                {
                    // While the cursor is locked, the delta is measured from its locked position
                    // instead of from the previous update's position.
                    if (cursor.CursorLockMode == CursorLockMode.Locked)
                    {
                        oldpos = cursor.LockedPosition;
                        flameflg = false;                                                
                    }                    
                    bool bLockbutUnLocked = (_preLockMode == CursorLockMode.Locked && cursor.CursorLockMode != CursorLockMode.Locked);
                    bool bUnLockbutLocked = (_preLockMode != CursorLockMode.Locked && cursor.CursorLockMode == CursorLockMode.Locked);
                    // On a lock change in either direction, oldpos becomes the current position,
                    // so this update's delta is 0 instead of the jump between the locked and free
                    // positions.
                    if(bLockbutUnLocked || bUnLockbutLocked)
                    {
                        oldpos = SRVLInputManager.mousePosition.Value;
                        flameflg = false;
                    }
                }

                if (0 == axis || 1 == axis)
                {
                    if (0 == axis)
                    {
                        // The cast truncates toward zero, so a move of 12.7 pixels counts as 12
                        // and -3.9 counts as -3. With sensitivity 3, a move of 12 gives a value of
                        // 36.
                        _mousedrag = (int)(SRVLInputManager.mousePosition.Value.x - oldpos.x);
                    }
                    if (1 == axis)
                    {
                        _mousedrag = (int)(SRVLInputManager.mousePosition.Value.y - oldpos.y);
                    }
                    if (!flameflg)
                    {
                        if (activekey != 0)
                        {
                            // With an activekey, output flows only while the key is held and not
                            // in the frame it went down; otherwise the value is 0.
                            if (!SRVLInputManager.GetKeyDown(activekey) && SRVLInputManager.GetKey(activekey))
                            {
                                value = _mousedrag * sensitivity;
                                rawValue = value;
                            }
                            else
                            {
                                value = rawValue = 0;
                            }
                        }
                        else
                        {
                            value = _mousedrag * sensitivity;
                            rawValue = value;
                        }
                    }
                }

                //MouseScrollWheel
                if (2 == axis)
                {                 
                    // Scroll output is gated by flameflg and activekey like movement, but it uses
                    // the current scroll delta and not oldpos.
                    if (!flameflg)
                    {
                        if (activekey != 0)
                        {
                            if (!SRVLInputManager.GetKeyDown(activekey) && SRVLInputManager.GetKey(activekey))
                            {
                                value = SRVLInputManager.mouseScrollDelta.y * sensitivity;
                                rawValue = value;
                            }
                            else
                            {
                                value = rawValue = 0;
                            }
                        }
                        else
                        {
                            value = SRVLInputManager.mouseScrollDelta.y * sensitivity;
                            rawValue = value;
                        }
                    }
                }             

                // Re-bases at the end of every focused update that has a mouse position, so the
                // next delta covers one update's movement. _preLockMode falls back to None when
                // there is no cursor.
                oldpos = SRVLInputManager.mousePosition.Value;
                flameflg = false;
                _preLockMode = cursor?.CursorLockMode ?? CursorLockMode.None;

            }
        }
    }

    [Register(typeof(ISRAxisComponentBase), SRAxisComponentType.AxisMove, Singleton = true)]
    public class SRAxisMouseMoveComponent : SRAxisComponentBase, ISRAxisMouseMoveComponent
    {
        List<SRMouseMoveInfo> infos = new List<SRMouseMoveInfo>();

        public float GetAxis(string axisName, int responChainID = -1)
        {
            float _value = 0;
            // Any active touch makes this axis read 0.
            if (SRVLInputManager.touchCount == 0)
            {
                foreach (var item in infos)
                {
                    if (item.axisName == axisName)
                    {
                        _value = item.value;
                    }
                    if (_value != 0)
                    {
                        break;
                    }
                }
            }
            return _value;
        }

        public bool GetAxisDown(string axisName, int responChainID = -1)
        {
            return false;
        }

        public bool GetAxisPress(string axisName, int responChainID = -1)
        {
            return false;
        }

        public float GetAxisRaw(string axisName, int responChainID = -1)
        {
            float _value = 0;
            if (SRVLInputManager.touchCount == 0)
            {
                foreach (var item in infos)
                {
                    if (item.axisName == axisName)
                    {
                        _value = item.rawValue;
                    }
                    if (_value != 0)
                    {
                        break;
                    }
                }
            }
            return _value;
        }

        public bool GetAxisUp(string axisName, int responChainID = -1)
        {
            return false;
        }

        public void OnUpdate()
        {
            process();
        }

        public override void Destroy()
        {
            SREventFacade.axisManager.RemoveAxisComData(this);
            infos.Clear();
            base.Destroy();
        }

        public override void process()
        {
            foreach (var item in infos)
            {
                item.Update();
            }
        }

        public void SetAxisInfo(string AxisName, int axis, float sensitivity = 3f, VLKeyCode activekey = 0)
        {
            infos.Add(new SRMouseMoveInfo(AxisName, axis, sensitivity, activekey));
        }

        /// <summary>
        /// Reads axisName, axis, sensitivity and ActiveKey from each element of jdata["AxisMove"].
        /// An empty or unknown key name gives 0, which means no key is required.
        /// </summary>
        public bool UnSerialization(JsonData jdata)
        {
            foreach (var item in jdata["AxisMove"])
            {
                SetAxisInfo(item["axisName"].AsString,
                    item["axis"].AsInt,
                    item["sensitivity"].AsFloat,
                    StringToKeyCode(item["ActiveKey"].AsString));
            }
            return true;
        }
    }
}
