/*
 * Holds named axes whose values are pushed in from outside through SetValue instead of being read
 * from a device. A pushed value survives one OnUpdate and is zeroed by the next one unless it is
 * pushed again, so a caller must push every frame to hold an axis. Down and Up are edge checks
 * kept in the per-entry bKey latch, and the queries themselves flip that latch.
 */
using System.Collections.Generic;
using UnityEngine;
using Autofac;
using LitJson;

namespace SRInputEventSystemLib
{
    internal class SRAxisCustomInfo
    {
        public string axisName;
        public float sensitivity;
        public float value;
        public float rawValue;
        /// <summary>
        /// Set by SetValue and cleared by OnUpdate, it tells OnUpdate to keep the value that was
        /// just pushed.
        /// </summary>
        public bool bReset;
        /// <summary>
        /// Latch shared by GetAxisDown and GetAxisUp: true after a Down has been reported, false
        /// after the matching Up.
        /// </summary>
        public bool bKey;

        public SRAxisCustomInfo(string axisName, float sensitivity)
        {
            this.axisName = axisName;
            this.sensitivity = sensitivity;
        }

        /// <summary>
        /// value and rawValue always end up equal. For example, sensitivity 3 and input 0.5 give
        /// 1.5 for both.
        /// </summary>
        public void SetValue(float curvalue)
        {
            rawValue = value = sensitivity * curvalue;
        }
    }

    [Register(typeof(ISRAxisComponentBase), SRAxisComponentType.AxisCustom, Singleton = true)]
    public class SRAxisCustomComponent : SRAxisComponentBase, ISRAxisCustomComponent
    {
        List<SRAxisCustomInfo> infos = new List<SRAxisCustomInfo>();

        /// <summary>
        /// Returns the first non-zero value among entries with this name, in list order, or 0.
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
        /// Reports true once per press. The first matching entry whose value exceeds 1e-6 in
        /// magnitude with the latch open sets the latch and stops the scan. Later calls return
        /// false until GetAxisUp reopens the latch, so the result depends on how often this is
        /// called, not only on frames.
        /// </summary>
        public bool GetAxisDown(string axisName, int responChainID = -1)
        {
            bool _value = false;
            foreach (var item in infos)
            {
                if (item.axisName == axisName)
                {
                    if (Mathf.Abs(item.value) > 0.000001f && item.bKey == false)
                    {
                        _value = true;
                        item.bKey = true;
                        break;
                    }
                }
            }
            return _value;
        }

        /// <summary>
        /// True while any matching entry holds a value above 1e-6 in magnitude. It does not touch
        /// the latch.
        /// </summary>
        public bool GetAxisPress(string axisName, int responChainID = -1)
        {
            bool _value = false;
            foreach (var item in infos)
            {
                if (item.axisName == axisName)
                {
                    if (Mathf.Abs(item.value) > 0.000001f)
                    {
                        _value = true;
                        break;
                    }
                }
            }
            return _value;
        }

        /// <summary>
        /// Mirror of GetAxisDown: it fires once when a latched entry's value has fallen below 1e-6
        /// in magnitude, and then reopens the latch.
        /// </summary>
        public bool GetAxisUp(string axisName, int responChainID = -1)
        {
            bool _value = false;
            foreach (var item in infos)
            {
                if (item.axisName == axisName)
                {
                    if (Mathf.Abs(item.value) < 0.000001f && item.bKey == true)
                    {
                        _value = true;
                        item.bKey = false;
                        break;
                    }
                }
            }
            return _value;
        }

        public void SetAxisInfo(string AxisName,float sensitivity = 3f)
        {
            infos.Add(new SRAxisCustomInfo(AxisName,  sensitivity));
        }

        /// <summary>
        /// Only the first entry with this name receives the value. An unknown name just logs a
        /// message.
        /// </summary>
        public void SetValue(string AxisName, float value)
        {
            foreach (var item in infos)
            {
                if (item.axisName == AxisName)
                {
                    item.SetValue(value);
                    item.bReset = true;
                    return;
                }
            }
            Debug.Log("<color=red> Please Add " + AxisName + " </color>");
        }

        public bool UnSerialization(JsonData jdata)
        {
            foreach (var item in jdata["AxisCustom"])
            {
                SetAxisInfo(item["axisName"].AsString, item["sensitivity"].AsFloat);
            }
            return true;
        }

        public override void Destroy()
        {
            SREventFacade.axisManager.RemoveAxisComData(this);
            infos.Clear();
            base.Destroy();
        }

        /// <summary>
        /// For each entry, either consumes the bReset flag and keeps the value, or zeroes the
        /// value.
        /// </summary>
        public void OnUpdate()
        {
            foreach (var item in infos)
            {
                if (item.bReset)
                {
                    item.bReset = false;
                }
                else
                {
                    item.SetValue(0);
                }
            }
        }
    }
}
