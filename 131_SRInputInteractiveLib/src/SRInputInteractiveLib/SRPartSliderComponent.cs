/*
 * Makes a part slide along one local axis when dragged by mouse, touch, VR or VR trigger, with
 * every device handler forwarding to one begin, drag and end sequence. Begin drag snapshots the
 * local position, builds a drag plane through the object and records where the pointer ray meets
 * it. Each drag step moves the object by the change between successive plane hits. It then clamps
 * the chosen local coordinate to the range from SetPartSliderRange and restores the other two
 * coordinates from the snapshot. Progress is reported through the callback at begin, update and
 * end. SetPartSliderRange supplies the axis and range that dragging relies on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;

namespace SRInputInteractiveLib
{
    /// <summary>
    ///（部位）滑块组件
    /// </summary>
    [RegisterAttribute(Singleton = false)]
    class SRPartSliderComponent : SRInteractiveComponent, ISRPartSliderComponent,ISRVLBeginDragHandler,
        ISRVLDragHandler,ISRVLEndDragHandler,ISRTouchBeginDragHandler,ISRTouchDragHandler,ISRTouchEndDragHandler,
        ISRVRBeginDragHandler,ISRVRDragHandler,ISRVREndDragHandler,ISRVRTriggerBeginDragHandler,ISRVRTriggerDragHandler,ISRVRTriggerEndDragHandler
    {
        /// <summary>
        /// World-space movement between the two latest plane hits.
        /// </summary>
        Vector3 offset = new Vector3();
        Vector3 lastPos = new Vector3();

        /// <summary>
        /// Local position captured at begin drag; CurLocalPos supplies the off-axis coordinates
        /// that every drag step restores.
        /// </summary>
        Vector3 OrgLocalPos = Vector3.zero;
        Vector3 CurLocalPos = Vector3.zero;

        /// <summary>
        /// These fixed working and outer bands feed only GetSliderDistance, for m_fPosition. The
        /// object itself is clamped by the settable m_fMin/MaxSlidePosition.
        /// </summary>
        const float m_fMaxWorkSlidePosition = 0.0377f;
        const float m_fMaxWorkSlidePosition2 = 0.0414f;
        float m_fMaxSlidePosition = 0.0414f;

        const float m_fMinWorkSlidePosition = -0.0377f;
        const float m_fMinWorkSlidePosition2 = -0.0414f;
        float m_fMinSlidePosition = -0.0414f;

        /// <summary>
        /// Width of the working band: 0.0377 - (-0.0377) = 0.0754.
        /// </summary>
        const float m_fSlideWorkLength = 0.0754f;

        /// <summary>
        /// Set only when begin drag reaches a plane hit; OnDrag does nothing while it is false.
        /// </summary>
        bool m_bCanDrag = false;

        // 抓取物体超过范围
        private bool _handOutOfRange = false;

        #region 手柄与滑块

        #region new

        Plane plane;
        /// <summary>
        /// Indexed by the SliderType value; the entry three places further on is the fallback plane
        /// normal, so only values below 3 have one.
        /// </summary>
        Vector3[] dirVector = { Vector3.back, Vector3.back, Vector3.right, Vector3.up, Vector3.right, Vector3.up };

        SliderType axisIndex;

        Vector3 previouPos;

        /// <summary>
        /// Working-band reading after each drag step: 1 at the min working end, 0 at the max, -1
        /// beyond the outer band.
        /// </summary>
        public float m_fPosition = 0.0f;

        public Camera camera;
        #endregion
        /// <summary>
        ///构造函数
        /// </summary>
        public SRPartSliderComponent()
        {
            IgnoreGlobalEvent = true;
        }
       

        #region Down + Drag + UP

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            if (eventData == null)
                return;

            camera = SRVLInputManager.deviceMainInput.CameraComponent;
            // The snapshot is taken before any early return.
            CurLocalPos = OrgLocalPos = gameobject.transform.localPosition;
            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, gameobject, isSupportMutilHandleControl);
            // If the handle is rejected here, m_bCanDrag stays false and the following drag calls
            // are ignored.
            if (CheckObjectMutilDrag(eventData.handle))
                return;

            #region 数据监听中心回调数据
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.PartSlider;
            m_cCallBackInfo.m_bFocus = true;
            m_cCallBackInfo.m_strType = "SliderBegin";
            // With no interactive info, or none for this button, begin stops without a callback
            // and without enabling drag.
            if (_dicInteractiveInfo.Count == 0)
                return;
            
            if (!_dicInteractiveInfo.ContainsKey(eventData.customButton))
                return ;

            // Progress is the clamped current coordinate's share of the range; for range
            // -0.0414..0.0414 and coordinate 0: 0.0414 / 0.0828 = 0.5.
            if (_dicInteractiveInfo.Count > 0)
                m_cCallBackInfo.m_fProcess = Mathf.Abs(GetLocalPoint(axisIndex, CurLocalPos) - m_fMinSlidePosition) / Mathf.Abs(m_fMaxSlidePosition - m_fMinSlidePosition);
            CallBackInvoke(eventData.customButton, m_cCallBackInfo);
            #endregion
            
            Vector3 axle = dirVector[(int)axisIndex];
            plane = new Plane(axle, gameobject.transform.position);
            // Between 70 and 110 degrees the camera looks almost along the plane and pointer rays
            // would meet it at a grazing angle, so the fallback normal is used.
            float a = Vector3.Angle(camera.transform.forward, axle);
            if (70 < a && a < 110)
            {
                plane = new Plane(dirVector[(int)axisIndex + 3], gameobject.transform.position);
            }

            lastPos = eventData.pointerCurrentRaycast.worldPosition;

            Ray ray = UnityEngine.RectTransformUtility.ScreenPointToRay(camera, eventData.position);

            float distance;
            // A ray that misses the plane leaves the drag disabled.
            if (!plane.Raycast(ray, out distance))
                return;
            previouPos = ray.GetPoint(distance);
            m_bCanDrag = true;
        }



        public void OnDrag(SRVLCustomEventData eventData)
        {
            if (eventData == null || CheckObjectMutilDrag(eventData.handle))
                return;

            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }

            if (!m_bCanDrag)
                return;

            Vector3 curPos = Vector2.zero;

            Ray ray = UnityEngine.RectTransformUtility.ScreenPointToRay(camera, eventData.position);

            float distance;
            if (!plane.Raycast(ray, out distance))
                return;
            curPos = ray.GetPoint(distance);

            // A hit exactly at the object's pivot is skipped, leaving previouPos unchanged for the
            // next step.
            if (curPos == gameobject.transform.position)
                return;

            // The delta comes from successive plane hits, not from the object's position, so the
            // object keeps its initial offset from the pointer.
            offset = curPos - previouPos;
            previouPos = curPos;

            #region "数据监听中心回调数据"
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.PartSlider;
            m_cCallBackInfo.m_v3Offset = offset;
            m_cCallBackInfo.m_v3WorldPosition = curPos;
            m_cCallBackInfo.m_strType = "SliderUpdate";

            if (EnableCtrl)
            {
                // The object moves freely, then GetLocalVector clamps the axis coordinate and
                // restores the other two. For example, on X with range ±0.0414, local x 0.05
                // becomes 0.0414. With control disabled, the callback still reports.
                gameobject.transform.position += offset;
                gameobject.transform.localPosition = GetLocalVector(axisIndex, CurLocalPos);
            }
            m_cCallBackInfo.m_fProcess = Mathf.Abs(GetLocalPoint(axisIndex, CurLocalPos) - m_fMinSlidePosition) / Mathf.Abs(m_fMaxSlidePosition - m_fMinSlidePosition);
            // For example, x 0 gives 1 - (0.0377 / 0.0754) = 0.5, x 0.04 gives 0, and x 0.05 gives
            // -1.
            m_fPosition = GetSliderPosition(axisIndex, gameobject.transform.localPosition);
            CallBackInvoke(eventData.customButton, m_cCallBackInfo);
            #endregion
        }


        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            //判断多手部抓取
            if (eventData == null || CheckObjectMutilDrag(eventData.handle))
                return;

            // Passing null releases this handle's hold on the object.
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, null, isSupportMutilHandleControl);
            m_bCanDrag = false;

            #region "数据监听中心回调数据"
            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            // The info is not Reset here, so values from the last update step remain in it.
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.PartSlider;
            m_cCallBackInfo.m_strType = "SliderEnd";
            // Focus stays true only if the pointer is still over this object at release.
            m_cCallBackInfo.m_bFocus = (eventData.pointerEnter != null && SRInteractiveUtils.checkBoxObject(eventData.pointerEnter, gameobject));
            CallBackInvoke(eventData.customButton, m_cCallBackInfo);
            #endregion
        }
        #endregion

        /// <summary>
        /// 设置 _slidePart 滑动范围
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetPartSliderRange(SliderType axisIndex,float min, float max)
        {
            // The range applies to the local coordinate along axisIndex; equal min and max give a
            // zero divisor in the progress ratio.
            m_fMinSlidePosition = min;
            m_fMaxSlidePosition = max;
            this.axisIndex = axisIndex;
        }

        /// <summary>
        ///处理值
        /// </summary>
        /// <param name="pos"></param>
        private void CheckPosition(Vector3 pos)
        {
            // Clamps local x into the range and sets _handOutOfRange when x is more than 0.02 past
            // either end.
            if (pos.x > m_fMaxSlidePosition)
            {
                if (pos.x > m_fMaxSlidePosition + 0.02f)
                {
                    _handOutOfRange = true;
                }
                pos.x = m_fMaxSlidePosition;
            }
            else if (pos.x < m_fMinSlidePosition)
            {
                if (pos.x < m_fMinSlidePosition - 0.02f)
                {
                    _handOutOfRange = true;
                }
                pos.x = m_fMinSlidePosition;
            }
            gameobject.transform.localPosition = pos;
        }

        private float GetSliderPosition(SliderType index, Vector3 pos)
        {
            // An unmatched SliderType reads as 0.
            switch (index)
            {
                case SliderType.X:
                    return GetSliderDistance(pos.x);
                case SliderType.Y:
                    return GetSliderDistance(pos.y);
                case SliderType.Z:
                    return GetSliderDistance(pos.z);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reads the object's current local coordinate on the axis, clamped to the range; the
        /// passed position does not change the result.
        /// </summary>
        private float GetLocalPoint(SliderType index, Vector3 position)
        {
            switch (index)
            {
                case SliderType.X:
                    return position.x = Mathf.Clamp(gameobject.transform.localPosition.x, m_fMinSlidePosition, m_fMaxSlidePosition);
                case SliderType.Y:
                    return position.y = Mathf.Clamp(gameobject.transform.localPosition.y, m_fMinSlidePosition, m_fMaxSlidePosition);
                case SliderType.Z:
                    return position.z = Mathf.Clamp(gameobject.transform.localPosition.z, m_fMinSlidePosition, m_fMaxSlidePosition);
                default:
                    return 0;
            }
        }

        private Vector3 GetLocalVector(SliderType index, Vector3 position)
        {
            // An unmatched SliderType yields Vector3.zero, which OnDrag assigns as the local
            // position.
            switch (index)
            {
                case SliderType.X:
                    float x = Mathf.Clamp(gameobject.transform.localPosition.x, m_fMinSlidePosition, m_fMaxSlidePosition);
                    return new Vector3(x, position.y, position.z);
                case SliderType.Y:
                    float y = Mathf.Clamp(gameobject.transform.localPosition.y, m_fMinSlidePosition, m_fMaxSlidePosition);
                    return new Vector3(position.x, y, position.z);
                case SliderType.Z:
                    float z = Mathf.Clamp(gameobject.transform.localPosition.z, m_fMinSlidePosition, m_fMaxSlidePosition);
                    return new Vector3(position.x, position.y, z);
                default:
                    return Vector3.zero;
            }
        }

        /// <summary>
        ///获取两点距离
        /// </summary>
        /// <returns>The slider distance.</returns>
        private float GetSliderDistance(float pos)
        {
            //计算按键位置
            if (pos <= m_fMaxWorkSlidePosition && pos >= m_fMinWorkSlidePosition)
            {
                // Linear inside the working band, with the min end giving 1 and the max end 0.
                // Between the working and outer bands it gives 0 above or 1 below, and -1 beyond
                // either outer band.
                float distance = (pos - m_fMinWorkSlidePosition) / m_fSlideWorkLength;
                return 1.0f - distance;
            }
            else if (pos > m_fMaxWorkSlidePosition)
            {
                if (pos > m_fMaxWorkSlidePosition2)  //超出范围
                {
                    return -1.0f;
                }
                else
                {
                    return 0.0f;
                }
            }
            else  //有负数的情况
            {
                if (pos < m_fMinWorkSlidePosition2) //超出范围
                {
                    return -1.0f;
                }
                else
                {
                    return 1.0f;
                }
            }
        }

        private void SetSliderPosition(double positionX)
        {
            // Clamps the requested x into the range and keeps the current y and z.
            Vector3 pos = gameobject.transform.localPosition;
            if (positionX > m_fMaxSlidePosition)
            {
                positionX = m_fMaxSlidePosition;
            }
            else if (positionX < m_fMinSlidePosition)
            {
                positionX = m_fMinSlidePosition;
            }
            Vector3 destPos = new Vector3((float)positionX, pos.y, pos.z);
            gameobject.transform.localPosition = destPos;
        }

        #endregion

        #region Event

        private void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                // Losing focus cancels the drag, so drag calls do nothing until a new begin
                // succeeds.
                m_bCanDrag = false;
            }
        }
        #endregion

        #region Touch, Drag, Endrag Event Binding

        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
            // Each device-specific handler forwards to the shared begin, drag or end, so every
            // input source follows the same path.
            OnBeginDrag(eventData);
        }

        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
            OnDrag(eventData);
        }

        public void OnTouchEndDrag(SRVLCustomEventData eventData)
        {
            OnEndDrag(eventData);
        }

        public void OnVRBeginDrag(SRVLCustomEventData eventData)
        {
            OnBeginDrag(eventData);
        }

        public void OnVRDrag(SRVLCustomEventData eventData)
        {
            OnDrag(eventData);
        }

        public void OnVREndDrag(SRVLCustomEventData eventData)
        {
            OnEndDrag(eventData);
        }

        public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData)
        {
            OnBeginDrag(eventData);
        }

        public void OnVRTriggerDrag(SRVLCustomEventData eventData)
        {
            OnDrag(eventData);
        }

        public void OnVRTriggerEndDrag(SRVLCustomEventData eventData)
        {
            OnEndDrag(eventData);
        }
        #endregion
    }
}
