/*
 * Exposes a touch drag as named axes. Drag move events write the pointer delta, normalized to
 * screen size, into every SRTouchCombineInfo, and OnUpdate zeroes those values again once an
 * update passes with no move. The isDrag flag inherited from the base links the event handlers to
 * the update. Entries come from SetAxisInfo or from the "AxisTouchCombine" JSON array. Only axis
 * values are produced, so the Down, Press and Up queries always return false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Autofac;
using MinoLix.VLEventSystems;
using LitJson;

namespace SRInputEventSystemLib
{
    internal class SRTouchCombineInfo
    {
        public string axisName;
        public int axis;
        public float value;
        private float sensitivity;

        public SRTouchCombineInfo(string axisName, int axis, float sensitivity = 100)
        {
            this.axisName = axisName;
            this.axis = axis;
            this.sensitivity = sensitivity;
        }

        /// <summary>
        /// Axis 0 divides offset.x by Screen.width and axis 1 divides offset.y by Screen.height,
        /// and both multiply by sensitivity. For example, a 96-pixel x move on a 1920-wide screen
        /// with sensitivity 100 gives 5. Any other axis number leaves value unchanged.
        /// </summary>
        public void SetFingerPos(Vector2 offset)
        {
            if (0 == axis)
            {
                //归一化到屏幕宽
                value = offset.x / Screen.width * sensitivity;
            }
            if (1 == axis)
            {
                //归一化到屏幕高
                value = offset.y / Screen.height * sensitivity;
            }
        }
    }

    [Register(typeof(ISRAxisComponentBase), SRAxisComponentType.AxisTouchCombine, Singleton = true)]
    public class SRAxisCombineComponent : SRAxisComponentBase, ISRAxisTouchCombineComponent
    {
        List<SRTouchCombineInfo> infos = new List<SRTouchCombineInfo>();

        public override void Init()
        {
            base.Init();
        }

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
                if(_value!= 0)
                {
                    break;
                }
            }

            return _value;
        }

        /// <summary>
        /// Same as GetAxis, because the touch value has no separate raw form.
        /// </summary>
        public float GetAxisRaw(string axisName, int responChainID = -1)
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
        public void OnCombineDragBegin(SRVLCustomEventData pointerEventData)
        {            
        }

        /// <summary>
        /// Releasing the drag zeroes every entry at once.
        /// </summary>
        public void OnCombineDragEnd(SRVLCustomEventData pointerEventData)
        {
            foreach (var item in infos)
            {
                item.SetFingerPos(Vector2.zero);
            }
        }

        /// <summary>
        /// Every entry receives the same delta, and each keeps only the component that matches its
        /// own axis.
        /// </summary>
        public void OnCombineDragMove(SRVLCustomEventData pointerEventData)
        {
            isDrag = true;
            foreach (var item in infos)
            {
                item.SetFingerPos(pointerEventData.delta);
            }
        }

        /// <summary>
        /// A move event sets isDrag. The next OnUpdate clears the flag and keeps the values. The
        /// update after that zeroes them unless another move has arrived, so a value lasts until
        /// one update passes without a move.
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
                item.SetFingerPos(Vector2.zero);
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

        public void SetAxisInfo(string axisName, int axis,float sensitivity = 100)
        {
            infos.Add(new SRTouchCombineInfo(axisName, axis,  sensitivity));
        }

        /// <summary>
        /// Reads axisName, axis and sensitivity from each element of jdata["AxisTouchCombine"].
        /// Returns true whenever the loop finishes.
        /// </summary>
        public bool UnSerialization(JsonData jdata)
        {
            foreach (var item in jdata["AxisTouchCombine"])
            {
                SetAxisInfo(item["axisName"].AsString, 
                    item["axis"].AsInt,
                    item["sensitivity"].AsFloat);
            }
            return true;
        }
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
}
