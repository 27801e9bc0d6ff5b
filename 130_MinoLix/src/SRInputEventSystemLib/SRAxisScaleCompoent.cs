/*
 * Exposes a two-finger pinch as named axes. Pinch move events write the pinch delta, normalized to
 * the screen diagonal, into every entry, and OnUpdate clears the values once an update passes
 * without a move. It uses the same isDrag handshake as the drag component. Only values are
 * produced, so Down, Press and Up always return false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using MinoLix.VLEventSystems;
using LitJson;
using Autofac;

namespace SRInputEventSystemLib
{
    internal class SRAxisScaleInfo
    {
        public string AxisName;
        public float value;
        private float sensitivity;

        public SRAxisScaleInfo(string axisName,  float sensitivity = 100)
        {
            AxisName = axisName;
            this.sensitivity = sensitivity;
        }

        /// <summary>
        /// Divides by the screen diagonal and then scales by sensitivity. On a 1920x1080 screen the
        /// diagonal is about 2203, so an offset of 22 with sensitivity 100 gives about 1.0.
        /// </summary>
        public void SetValue(float offset)
        {
            float scale = Mathf.Sqrt(Screen.width * Screen.width+ Screen.height* Screen.height);
            //归一化到屏幕
            value = offset / scale * sensitivity;
        }
    }

    [Register(typeof(ISRAxisComponentBase), SRAxisComponentType.AxisTouchScale, Singleton = true)]
    public class SRAxisScaleCompoent : SRAxisComponentBase,ISREventUpdateHandler, ISRAxisScaleComponent
    {
        List<SRAxisScaleInfo> infos = new List<SRAxisScaleInfo>();
        
        /// <summary>
        /// Returns the first non-zero value among entries with this name, in list order, or 0.
        /// </summary>
        public float GetAxis(string axisName, int responChainID = -1)
        {
            float _value = 0;
            foreach (var item in infos)
            {
                if (item.AxisName == axisName)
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

        public bool GetAxisDown(string axisName, int responChainID = -1)
        {
            return false;
        }

        public bool GetAxisPress(string axisName, int responChainID = -1)
        {
            return false;
        }

        /// <summary>
        /// Identical to GetAxis, because pinch values have no raw form.
        /// </summary>
        public float GetAxisRaw(string axisName, int responChainID = -1)
        {
            float _value = 0;
            foreach (var item in infos)
            {
                if (item.AxisName == axisName)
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

        public bool GetAxisUp(string axisName, int responChainID = -1)
        {
            return false;
        }

        public void OnTwoFingerPinchBegin(SRVLCustomEventData pointerEventData)
        {            
        }

        /// <summary>
        /// Ending the pinch zeroes every entry immediately.
        /// </summary>
        public void OnTwoFingerPinchEnd(SRVLCustomEventData pointerEventData)
        {
            foreach (var item in infos)
            {
                item.SetValue(0);
            }
        }

        public void OnTwoFingerPinchMove(SRVLCustomEventData pointerEventData)
        {
            isDrag = true;
            foreach (var item in infos)
            {
                item.SetValue(pointerEventData.fdelta);
            }
        }

        /// <summary>
        /// The isDrag flag set by a move keeps the values through one update. The following update
        /// zeroes them unless another move has come in.
        /// </summary>
        public void OnUpdate()
        {
            process();

            if (isDrag)
            {
                isDrag = false;
                return;
            }

            foreach (var item in infos)
            {
                item.SetValue(0);
            }
        }

        public override void Destroy()
        {
            SREventFacade.axisManager.RemoveAxisComData(this);
            infos.Clear();
            base.Destroy();
        }

        public override void process()
        {
        }

        public void SetAxisInfo(string axisName, float sensitivity = 100)
        {
            infos.Add(new SRAxisScaleInfo(axisName, sensitivity));
        }

        /// <summary>
        /// Each element of jdata["AxisTouchScale"] adds one entry from axisName and sensitivity.
        /// Returns true whenever the loop finishes.
        /// </summary>
        public bool UnSerialization(JsonData jdata)
        {
            foreach (var item in jdata["AxisTouchScale"])
            {
                SetAxisInfo(item["axisName"].AsString,
                    item["sensitivity"].AsFloat);
            }
            return true;
        }
    }
}
