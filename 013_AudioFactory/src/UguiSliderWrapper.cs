/*
 * Adds pointer enter, exit, down, drag and up entries to a slider's EventTrigger and reports each
 * event as the slider value under the mouse, computed from the slider's world corners. While the
 * pointer is over the slider, a task raises OnHover at every frame end. From pointer down to
 * pointer up, SetValue ignores outside writes so they do not overwrite a drag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AudioFactory
{
    internal class UguiSliderWrapper
    {
        private readonly Slider _slider;
        public event Action<float> OnPointEnter;

        public event Action<float> OnHover;

        public event Action OnPointExit;

        public event Action<float> OnDragBegin;

        public event Action<float> OnDrag;

        public event Action<float> OnDragEnd;

        /// <summary>
        /// Set on pointer down and cleared on pointer up; SetValue checks it.
        /// </summary>
        private bool _inDrag;
        private bool _pointEnter;
        public bool IsHover => _pointEnter;

        private Task _task;

        private readonly Vector3[] _worldCorners = new Vector3[4];

        public UguiSliderWrapper(Slider slider)
        {
            _slider = slider;
            // Reuses an existing EventTrigger or adds one; the new entries are appended, so
            // existing ones stay.
            var trigger = slider.GetComponent<EventTrigger>() ??
                          slider.gameObject.AddComponent<EventTrigger>();
            var pointEnter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
            UnityAction<BaseEventData> dragPointEnter = e =>
            {
                // Each handler ignores events while the slider is not interactable.
                if (!slider.interactable) return;
                _pointEnter = true;
                OnPointEnter?.Invoke(CaculateValue());
                // Starts per-frame hover reporting; exit clears _pointEnter and stops the task.
                _task = new Task(Hover(), true);
            };
            pointEnter.callback.AddListener(dragPointEnter);
            var pointExit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
            UnityAction<BaseEventData> dragPointExit = e =>
            {
                if (!slider.interactable) return;
                _pointEnter = false;
                OnPointExit?.Invoke();
                _task?.Stop();
            };
            pointExit.callback.AddListener(dragPointExit);
            var begin = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            UnityAction<BaseEventData> dragBegin = data =>
            {
                if (!slider.interactable) return;
                _inDrag = true;
                OnDragBegin?.Invoke(CaculateValue());
            };
            begin.callback.AddListener(dragBegin);
            var onDrag = new EventTrigger.Entry { eventID = EventTriggerType.Drag };
            UnityAction<BaseEventData> dragOn = data =>
            {
                if (!slider.interactable) return;
                OnDrag?.Invoke(CaculateValue());
            };
            onDrag.callback.AddListener(dragOn);
            var end = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
            UnityAction<BaseEventData> dragEnd = data =>
            {
                if (!slider.interactable) return;
                // The end value is reported before the flag clears, so SetValue calls made by
                // OnDragEnd listeners are still ignored.
                OnDragEnd?.Invoke(CaculateValue());
                _inDrag = false;
            };
            end.callback.AddListener(dragEnd);
            trigger.triggers.Add(pointEnter);
            trigger.triggers.Add(pointExit);
            trigger.triggers.Add(begin);
            trigger.triggers.Add(onDrag);
            trigger.triggers.Add(end);
        }

        public void SetValue(float val)
        {
            if (_inDrag)
                return;
            _slider.value = val;
        }

        /// <summary>
        /// Projects the mouse onto the slider's rect plane in world space and maps it linearly onto
        /// minValue to maxValue. It returns 0 without a parent Canvas or when the ray misses the
        /// plane, and it does not clamp, so a pointer past either end gives a value out of range.
        /// </summary>
        private float CaculateValue()
        {
            var sizeTransform = _slider.transform as RectTransform;
            var val = 0f;
            var parentCanvas = sizeTransform.GetComponentInParent<Canvas>();
            Vector3 corner;
            if (parentCanvas)
            {
                if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(sizeTransform, Input.mousePosition,
                    parentCanvas.worldCamera, out corner))
                {
                    return val;
                }
            }
            else
            {
                return val;
            }

            sizeTransform.GetWorldCorners(_worldCorners);

            // Corner 0 is bottom left, corner 1 is top left and corner 3 is bottom right; the axis
            // comes from the direction, and reversed directions swap the ends.
            var axis = (int) _slider.direction / 2;
            var reversed = _slider.direction == Slider.Direction.RightToLeft ||
                           _slider.direction == Slider.Direction.TopToBottom;
            var farCorner = axis == 0 ? 3 : 1;
            var min = _worldCorners[reversed ? farCorner : 0][axis];
            var max = _worldCorners[reversed ? 0 : farCorner][axis];
            // LeftToRight, range 0 to 1, corners at x 100 and 300, mouse at 250 gives 1/200*150 =
            // 0.75; RightToLeft swaps min and max and gives 1/(-200)*(-50) = 0.25.
            val = (_slider.maxValue - _slider.minValue) / (max - min) * (corner[axis] - min) +
                  _slider.minValue;
            return val;
        }

        /// <summary>
        /// Each report waits for the end of the frame, so OnHover fires at most once per frame and
        /// stops once _pointEnter is false.
        /// </summary>
        private IEnumerator Hover()
        {
            while (_pointEnter)
            {
                yield return new WaitForEndOfFrame();
                OnHover?.Invoke(CaculateValue());
            }
        }
    }

}
