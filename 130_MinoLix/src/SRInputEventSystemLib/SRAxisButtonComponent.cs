/*
 * Turns pairs of negative and positive keys into named axes. Each configured entry is an
 * SRAxisButtonInfo that process advances once per update, and the value getters read those
 * entries. The Down, Press and Up getters query key state directly instead. Entries come from
 * SetAxisInfo, either called in code or once per element of the "AxisClick" JSON array in
 * UnSerialization. Several entries may share an axis name, and the getters combine them.
 */
using System.Collections.Generic;
using UnityEngine;
using Autofac;
using LitJson;
using SRInputDeviceLib;

namespace SRInputEventSystemLib
{
    [Register(typeof(ISRAxisComponentBase), SRAxisComponentType.AxisClick, Singleton = true)]
    public class SRAxisButtonComponent : SRAxisComponentBase, ISRAxisButtonComponent
    {
        /// <summary>
        /// Entries are kept in insertion order, including entries with the same name, and that
        /// order decides which entry GetAxis and GetAxisRaw report first.
        /// </summary>
        List<SRAxisButtonInfo> infos = new List<SRAxisButtonInfo>();

        /// <summary>
        /// Returns the first non-zero value among entries named axisName, in list order, or 0 if
        /// there is none. For example, two "Horizontal" entries holding 0 and -1 give -1, while
        /// entries holding 0.5 and -1 give 0.5.
        /// </summary>
        public float GetAxis(string axisName, int responChainID = -1)
        {
            float _value = 0;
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

            return _value;
        }

        /// <summary>
        /// True if either key of any entry with this name went down this frame. The |= keeps
        /// scanning, so every matching entry is checked. The keys are queried with -1, not with
        /// responChainID.
        /// </summary>
        public bool GetAxisDown(string axisName, int responChainID = -1)
        {
            bool _value = false;
            foreach (var item in infos)
            {
                if (item.axisName == axisName)
                {
                    _value |= SRVLInputManager.GetKeyDown(item.NegativeButton, -1) || SRVLInputManager.GetKeyDown(item.PositiveButton, -1);
                }
            }
            return _value;
        }

        /// <summary>
        /// Same combination as GetAxisDown, using the held state of the keys.
        /// </summary>
        public bool GetAxisPress(string axisName, int responChainID = -1)
        {
            bool _value = false;
            foreach (var item in infos)
            {
                if (item.axisName == axisName)
                {
                    _value |= SRVLInputManager.GetKey(item.NegativeButton, -1) || SRVLInputManager.GetKey(item.PositiveButton, -1);
                }
            }
            return _value;
        }

        public float GetAxisRaw(string axisName, int responChainID = -1)
        {
            float _value = 0;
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

            return _value;
        }

        /// <summary>
        /// Same combination as GetAxisDown, using the release of the keys.
        /// </summary>
        public bool GetAxisUp(string axisName, int responChainID = -1)
        {
            bool _value = false;
            foreach (var item in infos)
            {
                if (item.axisName == axisName)
                {
                    _value |= SRVLInputManager.GetKeyUp(item.NegativeButton, -1) || SRVLInputManager.GetKeyUp(item.PositiveButton, -1);
                }
            }
            return _value;
        }         

        public void OnUpdate()
        {
            process();
        }

        /// <summary>
        /// Unregisters from the axis manager before dropping the entries and running the base
        /// teardown.
        /// </summary>
        public override void Destroy()
        {
            SREventFacade.axisManager.RemoveAxisComData(this);
            infos.Clear();
            base.Destroy();
        }

        /// <summary>
        /// Advances every entry once. OnUpdate delegates here, so entry values change only when the
        /// component is updated.
        /// </summary>
        public override void process()
        {                     
            foreach (var item in infos)
            {
                item.Update();
            }
        }

        /// <summary>
        /// The defaults (gravity 3, dead 0.001, sensitivity 3, snap true) are passed unchanged to
        /// the new entry.
        /// </summary>
        public void SetAxisInfo(string AxisName, VLKeyCode NegativeButton, VLKeyCode PositiveButton, float gravity = 3f, float dead = 0.001f, float sensitivity = 3f, bool snap = true)
        {
            infos.Add(new SRAxisButtonInfo(AxisName, NegativeButton, PositiveButton, gravity, dead, sensitivity,  snap));
        }

        /// <summary>
        /// Each element of jdata["AxisClick"] becomes one entry. Key names go through
        /// StringToKeyCode, so an empty or unknown name becomes key code 0. Returns true whenever
        /// the loop finishes.
        /// </summary>
        public bool UnSerialization(JsonData jdata)
        {
            foreach (var item in jdata["AxisClick"])
            {
                SetAxisInfo(item["axisName"].AsString,
                    StringToKeyCode(item["NegativeButton"].AsString),
                    StringToKeyCode(item["PositiveButton"].AsString),
                    item["gravity"].AsFloat,
                    item["dead"].AsFloat,
                    item["sensitivity"].AsFloat,
                    item["snap"].AsBool);
            }
            return true;
        }
    }
}
