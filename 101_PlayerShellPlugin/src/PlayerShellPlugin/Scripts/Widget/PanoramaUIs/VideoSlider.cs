/*
 * A Slider whose onValueChanged2 listeners hear only when the user finishes: it fires with the
 * current value on drag end or click, not during a drag. clickDown is set on pointer down and
 * cleared on drag end or click, and value2 uses it to choose how an outside value is applied. A
 * child at BufferArea/Buffer, if present, is stretched to a 0–1 fraction and can be shown or
 * hidden.
 */
using UnityEngine;
using System;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace PlayerShellPlugin.Scripts.Widget.PanoramaUIs
{
    public class VideoSlider : Slider,IEndDragHandler,IPointerClickHandler,IPointerDownHandler
    {
        /// <summary>
        /// True from pointer down until the drag ends or the click completes.
        /// </summary>
        private bool clickDown = false;
            
        public bool ClickDown
        {
            get { return clickDown; }
        }
        private SliderEvent mSliderEvent = new SliderEvent();
        public new float value2
        {
            get { return base.value; }
            set
            {
                // While pressed, Set updates the value without the Slider callback; otherwise the
                // raw value is written to m_Value without going through Set.
                if (clickDown)
                    Set(value, false);
                else m_Value = value;
            }
        }

        /// <summary>
        /// Separate from Slider.onValueChanged, which still fires on each change during a drag.
        /// </summary>
        public new SliderEvent onValueChanged2
        {
            get
            {
                return mSliderEvent;
            }
            set
            {
                mSliderEvent = value;
            }
        }

        private RectTransform m_BufferRect;

        protected override void Start()
        {
            base.Start();
            Transform tr = transform.Find("BufferArea/Buffer");
            if (tr != null)
            {
                m_BufferRect = tr.GetComponent<RectTransform>();
            }
        }

        //拖动时触发的方法
        public  void OnBeginDrag(PointerEventData eventData)
        {
            
        }
        /// <summary>
        /// Reports the released value and moves the buffer bar to it.
        /// </summary>
        public  void OnEndDrag(PointerEventData eventData)
        {
            if (onValueChanged2 != null)
            {
                //这个方法触发事件
                onValueChanged2.Invoke(value );

            }
            UpdateBufferRect(value);
            clickDown = false;
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            clickDown = true;
            base.OnPointerDown(eventData);
        }
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
        }

        public  void OnPointerClick(PointerEventData eventData)
        {
            
            if (onValueChanged2 != null)
            {
                onValueChanged2.Invoke(value);
            }
            UpdateBufferRect(value);
            clickDown = false;
        }
        /// <summary>
        /// Clamps to 0–1 and sets the buffer's right anchor, so 1.3 fills the bar and −0.2
        /// collapses it.
        /// </summary>
        public void UpdateBufferRect(float value)
        {
            value = Mathf.Max(0f, Mathf.Min(1f, value));
            if (m_BufferRect != null)
            {
                m_BufferRect.anchorMax = new Vector2(value, 1f);
            }
        }

        /// <summary>
        /// Looks the buffer up again if Start has not run yet or found nothing, and does nothing if
        /// it is still missing.
        /// </summary>
        public void ChangeBufferRectState(bool isOpen)
        {
            if (m_BufferRect == null)
            {
                Transform tr = transform.Find("BufferArea/Buffer");
                if (tr != null)
                {
                    m_BufferRect = tr.GetComponent<RectTransform>();
                }
            }
            if (m_BufferRect == null)
            {
                return;
            }
            if (isOpen)
            {
                m_BufferRect.gameObject.SetActive(true);
            }
            else
            {
                m_BufferRect.gameObject.SetActive(false);
            }
        }
        
    }
}
