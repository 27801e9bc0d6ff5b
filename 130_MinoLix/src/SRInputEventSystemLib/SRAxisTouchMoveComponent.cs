/*
 * Turns one-, two- and three-finger touch drags into named axis values. Each slider entry, loaded
 * by UnSerialization or added through SetAxisInfo, listens to one finger count and one axis. The
 * drag-move callbacks feed the pointer delta to every entry with that finger count, and the
 * drag-end callbacks set those entries back to zero. The begin and end callbacks call StartUpdate
 * and StopUpdate, and between those calls OnUpdate zeroes all entries on any update that saw no
 * move event. GetAxis and GetAxisRaw read the stored values back by axis name.
 */
using Autofac;
using LitJson;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using MinoLix.VLEventSystems;
using System.Collections.Generic;
using UnityEngine;


namespace SRInputEventSystemLib
{


    [Register(typeof(ISRAxisComponentBase), SRAxisComponentType.AxisTouchMove, Singleton = true)]
    public class SRAxisTouchMoveComponent : SRAxisComponentBase, ISRAxisTouchMoveComponent
    {
        /// <summary>
        /// Entries are appended with no de-duplication, so several may share an axis name or a
        /// finger count.
        /// </summary>
        private List<SRTouchSliderInfo> infos = new List<SRTouchSliderInfo>();

        public void OnTwoFingerDragBegin(SRVLCustomEventData pointerEventData)
        {
            StartUpdate();
        }
        public void OnTwoFingerDragMove(SRVLCustomEventData pointerEventData)
        {
            // Marks this update as having had movement, so the next OnUpdate keeps the values
            // instead of zeroing them.
            this.isDrag = true;
            foreach (SRTouchSliderInfo sliderInfo in infos)
            {
                if (sliderInfo.count == 2)
                {
                    sliderInfo.SetFingerPos(pointerEventData.delta);
                }
            }
        }
        public void OnTwoFingerDragEnd(SRVLCustomEventData pointerEventData)
        {
            foreach (SRTouchSliderInfo sliderInfo in infos)
            {
                if (sliderInfo.count == 2)
                {
                    // Zeroes the two-finger entries so that GetAxis reads 0 as soon as the drag
                    // stops, without waiting for an update.
                    sliderInfo.SetFingerPos(Vector2.zero);
                }
            }
            StopUpdate();
        }

        public void OnThreeFingerDragBegin(SRVLCustomEventData pointerEventData)
        {
            StartUpdate();
        }
        public void OnThreeFingerDragMove(SRVLCustomEventData pointerEventData)
        {
            this.isDrag = true;
            foreach (SRTouchSliderInfo sliderInfo in infos)
            {
                if (sliderInfo.count == 3)
                {
                    sliderInfo.SetFingerPos(pointerEventData.delta);
                }
            }
        }
        public void OnThreeFingerDragEnd(SRVLCustomEventData pointerEventData)
        {
            foreach (SRTouchSliderInfo sliderInfo in infos)
            {
                if (sliderInfo.count == 3)
                {
                    sliderInfo.SetFingerPos(Vector2.zero);
                }
            }
            StopUpdate();
        }

        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
            StartUpdate();
        }
        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
            this.isDrag = true;
            foreach (SRTouchSliderInfo sliderInfo in infos)
            {
                if (sliderInfo.count == 1)
                {
                    sliderInfo.SetFingerPos(eventData.delta);
                }
            }
        }

        public void OnTouchEndDrag(SRVLCustomEventData eventData)
        {
            foreach (SRTouchSliderInfo sliderInfo in infos)
            {
                if (sliderInfo.count == 1)
                {
                    sliderInfo.SetFingerPos(Vector2.zero);
                }
            }
            StopUpdate();
        }

        public override void process()
        {

        }

        public void OnUpdate()
        {
            process();
            // The flag is cleared on each update, so a value lasts only until the first update
            // without a new move event. For example: move, then update (value kept, flag cleared),
            // then update (value zeroed).
            if (isDrag)
            {
                isDrag = false;
            }
            else
            {
                // This resets entries of every finger count, not only those of the gesture in
                // progress.
                foreach (SRTouchSliderInfo sliderInfo in this.infos)
                {
                    sliderInfo.SetFingerPos(Vector2.zero);
                }
            }
        }

        public float GetAxis(string axisName, int responChainID = -1)
        {
            // Returns the first non-zero value among the entries named axisName. Entries with
            // other names never set result, and if every match holds 0 the result is 0.
            float result = 0.0f;
            foreach (SRTouchSliderInfo info in infos)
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
            // Uses the same search as GetAxis but reads rawValue, which SetFingerPos always sets
            // equal to value.
            float result = 0.0f;
            foreach (SRTouchSliderInfo info in infos)
            {
                if (info.axisName == axisName)
                {
                    result = info.rawValue;
                }
                if (result != 0)
                {
                    break;
                }
            }
            return result;
        }
        public override void Destroy()
        {
            infos.Clear();
            SREventFacade.axisManager.RemoveAxisComData(this);
            base.Destroy();
        }

        public void SetAxisInfo(string axisname, int fingerCount, int axis, float sensitivity)
        {
            infos.Add(new SRTouchSliderInfo(axisname, fingerCount, axis, sensitivity));
        }

        public bool UnSerialization(JsonData jdata)
        {
            // Expects jdata to hold an array under AxisTouchMove whose elements carry axisName,
            // fingercount, axis and sensitivity. Each call appends, so loading twice duplicates
            // the entries. Always returns true.
            foreach (JsonData data in jdata["AxisTouchMove"])
            {
                SetAxisInfo(data["axisName"].AsString, data["fingercount"].AsInt, data["axis"].AsInt, data["sensitivity"].AsFloat);
            }
            return true;
        }

        /// <summary>
        /// Touch-move axes have no down, press or up state, so these three methods always report
        /// false.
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
    /// <summary>
    /// One axis binding: the finger count it responds to, which component of the delta it reads (0
    /// for x, 1 for y) and a scale factor.
    /// </summary>
    class SRTouchSliderInfo
    {
        public string axisName;
        public int count;
        public int axis;
        public float value;
        public float rawValue;
        private float sensitivity;
        /// <summary>
        /// Sensitivity defaults to 100 when it is omitted.
        /// </summary>
        public SRTouchSliderInfo(string axisName, int count, int axis, float sensitivity = 100)
        {
            this.axisName = axisName;
            this.count = count;
            this.axis = axis;
            this.sensitivity = sensitivity;
        }

        public void SetFingerPos(Vector2 offset)
        {
            // The delta is divided by the screen size and then scaled. For example, a 19.2 px x
            // delta on a 1920 px wide screen with sensitivity 100 gives 19.2 / 1920 * 100 = 1. An
            // axis other than 0 or 1 leaves both values unchanged.
            if (axis == 0)
            {
                rawValue = value = offset.x / Screen.width * sensitivity;
            }
            if (axis == 1)
            {
                rawValue = value = offset.y / Screen.height * sensitivity;
            }
        }
    }
}
