using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MeldeLor.UI.Extension.Common
{
    /// <summary>
    /// Turns the pointer over its object into single-click, double-click and hover events; a
    /// second click within DoubleClickTime is a double click instead of a second single click.
    /// </summary>
    public class MousePointerEvent : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public const float DoubleClickTime = 0.3f;

        private float _lastClickTime = float.NegativeInfinity;

        public UnityEvent SingleClickEvent { get; } = new UnityEvent();
        public UnityEvent DoubleClickEvent { get; } = new UnityEvent();
        public UnityEvent HoverEnterEvent { get; } = new UnityEvent();
        public UnityEvent HoverExitEvent { get; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            var now = Time.unscaledTime;
            if (now - _lastClickTime <= DoubleClickTime)
            {
                _lastClickTime = float.NegativeInfinity;
                DoubleClickEvent.Invoke();
                return;
            }
            _lastClickTime = now;
            SingleClickEvent.Invoke();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            HoverEnterEvent.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            HoverExitEvent.Invoke();
        }
    }
}
