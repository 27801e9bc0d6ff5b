/*
 * Keeps the current frame's touches together with a pointer event record for each finger id, and
 * gives gesture recognizers averages and selected objects computed from them.
 * UpdateCustomEventData rebuilds the touch list from SRVLInputManager.touches and refreshes each
 * finger's record. That refresh covers delta, position, click time and, through player one's
 * gamepad raycaster, the object hit, with the trigger object chosen only on press. The pointer
 * dictionary outlives each refresh and is emptied only by Clear or RemovePointerData, which is why
 * each delta can be measured against the position stored on the previous call. Lookups by finger
 * id also require that id to still appear in the input manager's live touches.
 */
using System.Collections.Generic;
using SRInputDeviceLib;
using MinoLix.VLEventSystems;
using UnityEngine;
using UnityEngine.EventSystems;
using Autofac;
using SRInputEventSystemLib;

namespace MinoLix.InputModule
{
    [Register(typeof(ISRFingerList), "SRFingerList")]
    public class SRFingerList : ISRFingerList, IEnumerable<SRTouch>
    {
        /// <summary>
        /// Exposes the dictionary object itself, so replacing it swaps the cache used by every
        /// lookup in this class.
        /// </summary>
        public Dictionary<int, SRVLCustomEventData> TouchPointerEventData
        {
            get
            {
                return m_PointerEventData;
            }
            set
            {
                m_PointerEventData = value;
            }
        }
        protected List<SRTouch> m_TouchList = new List<SRTouch>();
        private Dictionary<int, SRVLCustomEventData> m_PointerEventData = new Dictionary<int, SRVLCustomEventData>();
        /// <summary>
        /// 更新手势数据，用于本次手势的统一值的获取渠道
        /// </summary>
        public void UpdateCustomEventData()
        {
            // Only the touch list is rebuilt; the pointer records are kept so their stored
            // positions survive for the delta calculation.
            m_TouchList.Clear();
            foreach (var touch in SRVLInputManager.touches)
            {
                m_TouchList.Add(touch);
                UpdateTouchPointerEventData(touch);
            }
        }

        //根据触摸信息 更新物体选取需要的点击事件信息
        public void UpdateTouchPointerEventData(SRTouch input)
        {
            //创建针对单个触摸的触控数据
            bool created = GetPointerData(input.fingerId, out var pointerData, true);

            pointerData.Reset();

            pointerData.evTouch = new SRTouch[] { input };

            //默认所有可用触摸都按下
            bool pressed = created || input.phase == SRTouchPhase.Began;

            if (created)
            {
                pointerData.position = input.position;
            }

            //如果是按下动作
            if (pressed)
            {
                pointerData.delta = Vector2.zero;
            }
            else
            {
                // The stored position is still the one from the previous call here. Example:
                // stored (100,50) and input (104,47) give a delta of (4,-3).
                pointerData.delta = input.position - pointerData.position;
            }

            pointerData.position = input.position;

            // clickTime takes the touch's StarTime, meaning the moment the finger went down rather
            // than this update.
            pointerData.clickTime = input.StarTime;

            pointerData.button = PointerEventData.InputButton.Left;

            //使用虚拟射线检测优化
            if (SRVLInputManager.GetGamePad((int)SRPlayerNo.One) != null)
            {

                var raycaster = SRVLInputManager.GetGamePad((int)SRPlayerNo.One).Raycaster(SRRaycastMode.AfterInput);
                raycaster.Raycast(pointerData.position);
                RaycastResult raycast1 = raycaster.FirstRaycastResult();

                pointerData.pointerCurrentRaycast = raycast1;


                // The trigger object is picked only on press, so it stays fixed while the finger
                // slides onto other objects.
                if (pressed)
                {
                    pointerData.triggerObject = raycast1.gameObject;
                    //如果优先捕获自己
                    ISREventObject evenObject = raycast1.gameObject.GetSrEventObject();
                    if (evenObject != null)
                    {
                        // Bit test for the TriggerOnSelf flag within the object's eventTriggerType
                        // mask.
                        if ((evenObject.eventTriggerType&(int)TriggerEventType.TriggerOnSelf)!= 0)
                        {
                            pointerData.triggerObject = evenObject != null ? evenObject.gameobject : null;
                        }                      
                    }
                }
                raycaster.FirstRaycastResult().Clear();
            }
        }

        /// <summary>
        /// Returns true only when a new record was created. It returns false both when the record
        /// already existed and when it was absent with create false, and in that second case data
        /// is null.
        /// </summary>
        public bool GetPointerData(int id, out SRVLCustomEventData data, bool create)
        {
            if (!m_PointerEventData.TryGetValue(id, out data) && create)
            {
                data = new SRVLCustomEventData(UnityEngine.EventSystems.EventSystem.current)
                {
                    pointerId = id,
                };
                m_PointerEventData.Add(id, data);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when the id is uncached or the finger is no longer among the live touches.
        /// </summary>
        public SRVLCustomEventData GetPointerDataByFingerId(int id)
        {
            SRVLCustomEventData eventdata = null;
            if (m_PointerEventData.ContainsKey(id)&&IsFingerIdExist(id))
            {
                return m_PointerEventData[id];
            }
            return eventdata;
        }

        /// <summary>
        /// Creates a record if needed but leaves its fields as they are; released covers both
        /// Canceled and Ended.
        /// </summary>
        public PointerEventData GetTouchPointerEventData(SRTouch input, out bool pressed, out bool released)
        {
            var created = GetPointerData(input.fingerId, out var pointerData, true);
            pressed = created || input.phase == SRTouchPhase.Began;
            released = input.phase == SRTouchPhase.Canceled || input.phase == SRTouchPhase.Ended;   
            return pointerData;
        }

        public void RemovePointerData(int id)
        {
            m_PointerEventData.Remove(id);
        }

        public SRTouch this[int index]
        {
            get
            {
                return m_TouchList[index];
            }
        }

        public int TouchCount
        {
            get { return m_TouchList.Count; }
        }

        public IEnumerator<SRTouch> GetEnumerator()
        {
            return m_TouchList.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void AddTouch(SRTouch touch)
        {
            m_TouchList.Add(touch);
        }

        /// <summary>
        /// Clear drops the cached pointer records as well, whereas ClearTouchList keeps them.
        /// </summary>
        public void Clear()
        {
            m_TouchList.Clear();
            m_PointerEventData.Clear();
        }

        public void ClearTouchList() {
            m_TouchList.Clear();
        }


        public delegate T FingerPropertyGetterDelegate<T>(SRTouch finger);


        /// <summary>
        /// Calculates the average Vector2 value of all the SRTouch in the list
        /// </summary>
        /// <param name="getProperty"></param>
        /// <returns></returns>
        public Vector2 AverageVector(FingerPropertyGetterDelegate<Vector2> getProperty)
        {
            // An empty list returns a zero vector instead of dividing by a zero count.
            var vectorSum = Vector2.zero;

            if (TouchCount > 0)
            {
                foreach (var finger in m_TouchList)
                {
                    vectorSum += getProperty(finger);
                }

                // Example: positions (0,0) and (10,20) average to (5,10).
                vectorSum /= TouchCount;
            }

            return vectorSum;
        }


        /// <summary>
        /// Calculates the average float value of all the SRTouch in the list
        /// </summary>
        /// <param name="getProperty"></param>
        /// <returns></returns>
        public float AverageFloat(FingerPropertyGetterDelegate<float> getProperty)
        {
            var sum = 0f;

            if (TouchCount > 0)
            {
                foreach (var finger in m_TouchList)
                {
                    sum += getProperty(finger);
                }

                sum /= TouchCount;
            }

            return sum;
        }


        private static Vector2 GetFingerPosition(SRTouch finger)
        {
            return finger.position;
        }


        private static Vector2 GetFingerPreviousPosition(SRTouch finger)
        {
            return finger.PreviousPosition;
        }


        private static float GetFingerDistanceFromStart(SRTouch finger)
        {
            return finger.DistanceFromStart;
        }

        public Vector2 GetAveragePosition()
        {
            return AverageVector(GetFingerPosition);
        }

        public Vector2 GetAveragePreviousPosition()
        {
            return AverageVector(GetFingerPreviousPosition);
        }

        public float GetAverageDistanceFromStart()
        {

            return AverageFloat(GetFingerDistanceFromStart);
        }

        /// <summary>
        /// Returns the SRTouch with the earliest StarTime
        /// </summary>
        /// <returns></returns>
        public SRTouch GetOldest()
        {
            // Returns null for an empty list. On equal start times the touch earlier in the list
            // wins, because the comparison is strict.
            SRTouch oldest = null;

            foreach (var finger in m_TouchList)
            {
                if (oldest == null || finger.StarTime < oldest.StarTime)
                {
                    oldest = finger;
                }
            }

            return oldest;
        }

        public bool IsFingerIdExist(int fingerId)
        {
            // Checks the input manager's live touches rather than m_TouchList, so the result does
            // not depend on when the list was last rebuilt.
            foreach (var item in SRVLInputManager.touches)
            {
                if (item.fingerId == fingerId)
                {
                    return true;
                }
            }
            return false;
        }

        //获取当前触摸点中的第一个触摸的选中物体
        public List<GameObject> GetFirstSelectObject()
        {
            List<GameObject> firstSelectObj = new List<GameObject>();
            foreach (var touch in SRVLInputManager.touches)
            {

                // Returns as soon as one touch with a cached trigger object is found, so the list
                // holds at most one object; touches without a trigger object are skipped.
                if (firstSelectObj.Count != 0)
                {
                    return firstSelectObj;
                }
                int fingerId = touch.fingerId;
                if (m_PointerEventData.ContainsKey(fingerId) && m_PointerEventData[fingerId].triggerObject != null)
                {
                    firstSelectObj.Add(m_PointerEventData[fingerId].triggerObject);
                }
            }
            return firstSelectObj;
        }

        //获取指定范围内的 所有选中物体
        public List<GameObject> GetAllSelectObject()
        {
            List<GameObject> allSelectObj = new List<GameObject>();
            foreach (var fingerEvent in TouchPointerEventData)
            {
                // Collects trigger objects of live fingers, excluding the common event object,
                // with each object added once.
                if (IsFingerIdExist(fingerEvent.Key) && !SRGesturesUntil.IsCommonEventObj(fingerEvent.Value.triggerObject) && !allSelectObj.Contains(fingerEvent.Value.triggerObject))
                {
                    allSelectObj.Add(fingerEvent.Value.triggerObject);
                }
            }
            return allSelectObj;
        }

        /// <summary>
        /// 通过手指索引获取对应的事件监听物体
        /// </summary>
        /// <param name="fingerId">手指索引</param>
        /// <returns>有效物体 </returns>
        public GameObject GetGameObjectByFingerId(int fingerId)
        {
            GameObject selectObject = null;
            if (IsFingerIdExist(fingerId)&&TouchPointerEventData.ContainsKey(fingerId))
            {
                selectObject = TouchPointerEventData[fingerId].triggerObject;
                
                // A live finger that hit nothing maps to the common event object's gameobject; a
                // finger that is not live or not cached yields null.
                if (selectObject == null)
                {
                    selectObject = SREventFacade.eventObjManager.GetCommonEventObj().gameobject;
                }
            }
            return selectObject;
        }
    }
}
