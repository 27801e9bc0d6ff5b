/*
 * Wraps a ScrollRect and its content panel. It exposes axis toggles, direct scrollbar setting and
 * animated scrolling toward a target value. Animations run as tagged coroutines: a new call on the
 * same axis cancels the previous one, and any running animation pauses while the user drags. When
 * a child reports a new size, the content height is updated and the model's onContentSizeChanged
 * callback, if any, receives the new content size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ViewComponent
{
    /// <summary>
    /// 包含scroll在内的容器
    /// </summary>
    public class ScrollContainerView : ViewBase, IDragHandler, IEndDragHandler
    {
        private ScrollRect _scrollRect;
        private RectTransform _contentPanel;

        /// <summary>
        /// Set by OnDrag and cleared by OnEndDrag; read each frame by _LerpScrollBar to hold the
        /// animation.
        /// </summary>
        private bool _isDrag = false;
        private Vector2 sizeOffset;

        /// <summary>
        /// 内容容器
        /// </summary>
        public RectTransform ContentPanel
        {
            get { return _contentPanel; }
        }

        /// <summary>
        /// 是否横向滚动
        /// </summary>
        public bool BHorizontal
        {
            get
            {
                // Reports true for the axis when no ScrollRect is present; the setter then does
                // nothing.
                bool bResult = true;
                if (_scrollRect != null)
                {
                    bResult = _scrollRect.horizontal;
                }

                return bResult;
            }
            set
            {
                if (_scrollRect != null)
                {
                    _scrollRect.horizontal = value;
                }
            }
        }

        /// <summary>
        /// 是否纵向滚动
        /// </summary>
        public bool BVertical
        {
            get
            {
                bool bResult = true;
                if (_scrollRect != null)
                {
                    bResult = _scrollRect.vertical;
                }


                return bResult;
            }

            set
            {
                if (_scrollRect != null)
                {
                    _scrollRect.vertical = value;
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            _scrollRect = GetComponent<ScrollRect>();
            // Content is expected at "Viewport/Content" under this object; ContentPanel and
            // OnChildViewSizeChanged use the result.
            _contentPanel = transform.FindChild("Viewport/Content") as RectTransform;
        }

        /// <summary>
        /// 直接设置scroll值
        /// </summary>
        /// <param name="value"></param>
        public void SetVerticalValue(float value)
        {
            _scrollRect.verticalScrollbar.value = value;
        }

        /// <summary>
        /// 渐变纵向滚动
        /// </summary>
        /// <param name="target"></param>
        /// <param name="speed"></param>
        public void AnimationVertical(float target, float speed = 0.1f)
        {
            // The tag joins this view's _guid with the axis, so each instance and each axis has
            // its own animation slot.
            var scrollPhysicsTag = _guid + "veritcal";
            Common.Timing.KillCoroutines(scrollPhysicsTag);
            // Started with the tag, so the KillCoroutines call above can match it next time.
            Common.Timing.RunCoroutine(_LerpScrollBar(_scrollRect.verticalScrollbar, target, speed), scrollPhysicsTag);
        }

        /// <summary>
        /// 横向渐变滚动
        /// </summary>
        /// <param name="target"></param>
        /// <param name="speed"></param>
        public void AnimationHorizontal(float target, float speed = 0.1f)
        {
            var scrollPhysicsTag = _guid + "horizontal";
            Common.Timing.KillCoroutines(scrollPhysicsTag);
            Common.Timing.RunCoroutine(_LerpScrollBar(_scrollRect.horizontalScrollbar, target, speed), scrollPhysicsTag);
        }

        /// <summary>
        /// Scroll滚动
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="to"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        private IEnumerator<float> _LerpScrollBar(Scrollbar sb, float to, float speed = 0.1f)
        {
            // Stops only when the value reaches the target; it has no timeout.
            while (true)
            {
                if (!_isDrag)
                {
                    float fValue = sb.value;
                    if (Mathf.Approximately(fValue, to))
                        break;

                    // speed is scrollbar value per second. Example: speed 0.1 at 0.02 s per frame
                    // moves 0.002 per frame, so going from 0 to 1 takes 10 seconds.
                    float fOffset = speed * Time.deltaTime;
                    // Max and Min clamp the step at the target so it never overshoots; the next
                    // frame then sees an equal value and ends the loop.
                    if (fValue > to)
                    {
                        fValue = Mathf.Max(fValue - fOffset, to);
                    }
                    else
                    {
                        fValue = Mathf.Min(fValue + fOffset, to);
                    }

                    sb.value = fValue;
                }

                // During a drag the loop still waits a frame each time, then goes on from wherever
                // the user left the scrollbar.
                yield return Common.Timing.WaitForOneFrame;
            }
        }

        #region 事件处理

        public void OnDrag(PointerEventData eventData)
        {
            _isDrag = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _isDrag = false;
        }

 
        #endregion

        #region 父类

        protected override void OnChildViewSizeChanged(ViewBase childView, Vector2 size)
        {
            base.OnChildViewSizeChanged(childView, size);
            // The content height is set to the child's reported height on the vertical axis only,
            // with the current anchors.
            _contentPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

            // The callback gets the content rect size after the resize.
            ScrollContainerModel m = this.model as ScrollContainerModel;
            if (m != null && m.onContentSizeChanged != null)
            {
                m.onContentSizeChanged(_contentPanel.rect.size);
            }
        }

        #endregion
    }
}
