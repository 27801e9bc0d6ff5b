/*
 * Scales its GameObject in response to mouse scroll and two-finger pinch events and reports each
 * step to listeners. Pinch begin and end broadcast BeginScale and EndScale records with a zero
 * offset. Scroll and pinch move both go through OnScaleMoveHandle, which grows or shrinks the
 * local scale in proportion to its current size, clamps it to the configured range, and broadcasts
 * a Scaling record carrying the scale change. All three handlers fill the shared m_cCallBackInfo
 * and invoke every non-null action in _dicInteractiveInfo. Scroll alone produces only Scaling
 * records, with no begin or end.
 */
using UnityEngine;
using SRInputEventSystemLib;
using System.Collections.Generic;
using System;
using Autofac;
using MinoLix.VLEventSystems;
using UnityEngine.EventSystems;
using SRInputPerformanceLib;
namespace SRInputInteractiveLib
{
    /// <summary>
    /// String tags written to the callback record's m_strType to mark the phase of a scale
    /// interaction.
    /// </summary>
    public class ScaleType
    {
        public static readonly string BeginScale = "BeginScale";
        public static readonly string Scaling = "Scaling";
        public static readonly string EndScale = "EndScale";
    }
    [RegisterAttribute(Singleton = false)]
    internal class SRScaleComponent : SRInteractiveComponent, ISRScaleComponent, ISRPerformance, ISRVLScrollHandler,
        ISRGlobalEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRTwoFingerPinchBegin,
        ISRGestureEventSystemHandler, ISRTwoFingerPinchMove, ISRTwoFingerPinchEnd
    {

        /// <summary>
        /// Per-axis clamp bounds that LimitScaleValue applies to every scroll or pinch step;
        /// SetScaleRange replaces them.
        /// </summary>
        Vector3 minValue = new Vector3(0.01f, 0.01f, 0.01f);
        Vector3 maxValue = new Vector3(10000, 10000, 10000);
        float ScaleSpeed = 1;


        float olddis = 0;
        float newdis = 0;
        public SRScaleComponent()
        {

            IgnoreGlobalEvent = false;
        }
        public Vector3 LimitScaleValue(Vector3 scale)
        {
            scale.x = Mathf.Clamp(scale.x, minValue.x, maxValue.x);
            scale.y = Mathf.Clamp(scale.y, minValue.y, maxValue.y);
            scale.z = Mathf.Clamp(scale.z, minValue.z, maxValue.z);
            return scale;
        }
        public void SetScaleRange(Vector3 min, Vector3 max)
        {
            minValue = min;
            maxValue = max;
        }
        public void SetScaleSpeed(float speed)
        {
            ScaleSpeed = speed;
        }

        /// <summary>
        /// Grows the scale by a fraction of itself: dis 10, speed 1 and scale 1 give 1 + 10 * 0.01
        /// = 1.1. The result is not clamped.
        /// </summary>
        private Vector3 GetScaleByDistance(float dis)
        {
            Vector3 scale = gameobject.transform.localScale;
            Vector3 newscale = gameobject.transform.localScale + dis * ScaleSpeed * scale * 0.01f;
            return newscale;
        }

        public void OnScroll(SRVLCustomEventData pointerEventData)
        {
            OnScaleMoveHandle(pointerEventData);
        }

        public void OnTwoFingerPinchBegin(SRVLCustomEventData pointerEventData)
        {
            OnScaleStartHandle(pointerEventData);
        }

        /// <summary>
        /// Copies the pinch delta into scrollDelta.y so pinch steps reuse the scroll path and its
        /// 0.1 factor.
        /// </summary>
        public void OnTwoFingerPinchMove(SRVLCustomEventData pointerEventData)
        {
            pointerEventData.scrollDelta = new Vector2(0, pointerEventData.fdelta);
            OnScaleMoveHandle(pointerEventData);
        }

        public void OnTwoFingerPinchEnd(SRVLCustomEventData pointerEventData)
        {
            OnScaleEndtHandle(pointerEventData);
        }

        private void OnScaleStartHandle(SRVLCustomEventData eventData)
        {
            olddis = 0;
            // Reset first so that no field from the previous event carries into this record.
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Scale;
            m_cCallBackInfo.m_strType = ScaleType.BeginScale;
            m_cCallBackInfo.m_ScaleOffset = Vector3.zero;
            m_cCallBackInfo.keyCode = eventData.keyCode.ToString();
            m_cCallBackInfo.m_goInteractiveObj = gameobject;
            m_cCallBackInfo.m_strPath = objPath;
            m_cCallBackInfo.m_strParam = strParam;
            foreach (KeyValuePair<string, Action<SRInteractiveData>> keyvalue in _dicInteractiveInfo)
            {
                keyvalue.Value?.Invoke(m_cCallBackInfo);
            }
        }


        private void OnScaleMoveHandle(SRVLCustomEventData eventData)
        {
            Vector3 scale = gameobject.transform.localScale;
            // Relative step: scale (2,2,2), scrollDelta.y 1 and speed 1 give 2 + 1 * 1 * 2 * 0.1 =
            // 2.2 per axis. A y of -20 gives -2, which the clamp lifts to 0.01.
            Vector3 newscale = gameobject.transform.localScale + eventData.scrollDelta.y * ScaleSpeed * scale * 0.1f;
            newscale = LimitScaleValue(newscale);
            // With control disabled the object is left alone, but callbacks still receive the
            // offset it would have had.
            if (EnableCtrl)
            {
                gameobject.transform.localScale = newscale;
            }

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Scale;
            m_cCallBackInfo.m_strType = ScaleType.Scaling;
            m_cCallBackInfo.m_ScaleOffset = newscale - scale;
            m_cCallBackInfo.keyCode = eventData.keyCode.ToString();
            m_cCallBackInfo.m_goInteractiveObj = gameobject;
            m_cCallBackInfo.m_strPath = objPath;
            m_cCallBackInfo.m_strParam = strParam;
            foreach (KeyValuePair<string, Action<SRInteractiveData>> keyvalue in _dicInteractiveInfo)
            {
                keyvalue.Value?.Invoke(m_cCallBackInfo);
            }
        }

        private void OnScaleEndtHandle(SRVLCustomEventData eventData)
        {
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Scale;
            m_cCallBackInfo.m_strType = ScaleType.EndScale;
            m_cCallBackInfo.m_ScaleOffset = Vector3.zero;
            m_cCallBackInfo.keyCode = eventData.keyCode.ToString();
            m_cCallBackInfo.m_goInteractiveObj = gameobject;
            m_cCallBackInfo.m_strPath = objPath;
            m_cCallBackInfo.m_strParam = strParam;
            foreach (KeyValuePair<string, Action<SRInteractiveData>> keyvalue in _dicInteractiveInfo)
            {
                keyvalue.Value?.Invoke(m_cCallBackInfo);
            }
        }





    }
}
