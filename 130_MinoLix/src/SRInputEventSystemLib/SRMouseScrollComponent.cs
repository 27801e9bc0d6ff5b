/*
 * Exposes the mouse scroll wheel as named axes. Each entry, loaded by UnSerialization or added
 * through SetAxisInfo, stores the vertical scroll delta times its sensitivity whenever OnUpdate
 * runs. GetAxis and GetAxisRaw return the first non-zero value stored for a name, or 0.
 */
using Autofac;
using LitJson;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using System.Collections.Generic;
using UnityEngine;


namespace SRInputEventSystemLib
{
    [Register(typeof(ISRAxisComponentBase), SRAxisComponentType.AxisScroll, Singleton =true)]
    public class SRMouseScrollComponent : SRAxisComponentBase, ISRAxisScrollComponent
    {
        private List<SRScrollInfo> infos = new List<SRScrollInfo>();

        public float GetAxis(string axisName, int responChainID = -1)
        {
            float result = 0.0f;
            foreach (SRScrollInfo info in infos)
            {
                if (info.axisName == axisName)
                {
                    result = info.value;
                }
                if (result != 0)
                {
                    break;
                }
            }
            return result;
        }

        public float GetAxisRaw(string axisName, int responChainID = -1)
        {
            float result = 0.0f;
            foreach (SRScrollInfo info in infos)
            {
                if (info.axisName == axisName)
                {
                    result = info.value;
                }
                if (result != 0)
                {
                    break;
                }
            }
            return result;
        }

        public void OnUpdate()
        {
            // Every entry is overwritten on each update, so a value reflects the most recent
            // scroll delta and is not accumulated across updates.
            foreach (SRScrollInfo info in infos)
            {
                info.MouseScroll();
            }
        }

        public override void Destroy()
        {
            // Detaches from the axis manager before clearing the entries, then runs the base
            // teardown.
            SREventFacade.axisManager.RemoveAxisComData(this);
            infos.Clear();
            base.Destroy();
        }

        public void SetAxisInfo(string axisame, float sensitivity = 1f)
        {
            infos.Add(new SRScrollInfo(axisame, sensitivity));
        }

        public bool UnSerialization(JsonData jdata)
        {
            // Reads the array under AxisScroll, where each element gives axisName and sensitivity.
            // Every call appends, so repeated loading duplicates entries. Always returns true.
            foreach (JsonData data in jdata["AxisScroll"])
            {
                SetAxisInfo(data["axisName"].AsString, data["sensitivity"].AsFloat);
            }
            return true;
        }

        /// <summary>
        /// Scroll axes have no down, press or up state, so these always report false.
        /// </summary>
        public bool GetAxisDown(string axisName, int responChainID = -1)
        {
            return false;
        }

        public bool GetAxisPress(string axisName, int responChainID = -1)
        {
            return false;
        }

        public bool GetAxisUp(string axisName, int responChainID = -1)
        {
            return false;
        }
    }
    class SRScrollInfo
    {
        public string axisName;
        public float value;
        public float rawValue;
        private float sensitivity;
        public SRScrollInfo(string axisName, float sensitivity = 1f)
        {
            this.axisName = axisName;
            this.sensitivity = sensitivity;
        }

        public void MouseScroll()
        {
            // Only the y component is used. A scroll delta of 3 with sensitivity 0.5 gives 1.5,
            // and the default sensitivity of 1 passes the delta through unchanged.
            value = SRVLInputManager.mouseScrollDelta.y * sensitivity;
        }
    }
}
