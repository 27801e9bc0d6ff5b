using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Wrapper
{
    /// <summary>
    /// Reports the pointer over a uGUI slider as normalized values (0..1 along the bar): entering, hovering, leaving,
    /// dragging and the end of a drag. SetValue moves the bar without raising onValueChanged, and is ignored while the
    /// user drags it, so a player's progress updates do not pull the handle from under the pointer.
    /// </summary>
    public class UGUISliderWrapper
    {
        private readonly Slider _slider;
        private bool _dragging;

        public event Action<float> OnPointEnter;
        public event Action<float> OnHover;
        public event Action OnPointExit;
        public event Action<float> OnDrag;
        public event Action<float> OnDragEnd;

        public UGUISliderWrapper(Slider slider)
        {
            if (slider == null)
            {
                throw new ArgumentNullException(nameof(slider));
            }

            _slider = slider;
            var listener = slider.gameObject.GetComponent<PointerListener>() ?? slider.gameObject.AddComponent<PointerListener>();
            listener.Wrapper = this;
        }

        public void SetValue(float value)
        {
            if (_dragging)
            {
                return;
            }

            _slider.SetValueWithoutNotify(Mathf.Lerp(_slider.minValue, _slider.maxValue, value));
        }

        /// <summary>
        /// The fraction of the bar under a screen point, from the slider's own rect.
        /// </summary>
        private float ValueAt(PointerEventData eventData)
        {
            var rect = (RectTransform) _slider.transform;
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out local) || rect.rect.width <= 0)
            {
                return _slider.normalizedValue;
            }

            return Mathf.Clamp01((local.x - rect.rect.xMin) / rect.rect.width);
        }

        /// <summary>
        /// Receives the pointer events of the slider's object for its wrapper.
        /// </summary>
        private class PointerListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
        {
            public UGUISliderWrapper Wrapper;
            private PointerEventData _hover;
            private Vector2 _lastPosition;

            public void OnPointerEnter(PointerEventData eventData)
            {
                _hover = eventData;
                _lastPosition = eventData.position;
                Wrapper.OnPointEnter?.Invoke(Wrapper.ValueAt(eventData));
            }

            public void OnPointerExit(PointerEventData eventData)
            {
                _hover = null;
                Wrapper.OnPointExit?.Invoke();
            }

            public void OnBeginDrag(PointerEventData eventData)
            {
                Wrapper._dragging = true;
            }

            public void OnDrag(PointerEventData eventData)
            {
                // The slider has moved its value to the pointer already.
                Wrapper.OnDrag?.Invoke(Wrapper._slider.normalizedValue);
            }

            public void OnEndDrag(PointerEventData eventData)
            {
                Wrapper._dragging = false;
                Wrapper.OnDragEnd?.Invoke(Wrapper._slider.normalizedValue);
            }

            private void Update()
            {
                // A pointer resting over the bar that moves without a drag is a hover.
                if (_hover == null || Wrapper._dragging || _hover.position == _lastPosition)
                {
                    return;
                }

                _lastPosition = _hover.position;
                Wrapper.OnHover?.Invoke(Wrapper.ValueAt(_hover));
            }
        }
    }
}
