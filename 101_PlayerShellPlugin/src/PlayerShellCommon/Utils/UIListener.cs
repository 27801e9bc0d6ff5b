/*
 * Lets code subscribe to clicks, presses and drags on a UI object without writing a component for
 * it. The EventSystem calls the handler interfaces, and each handler only raises the matching
 * UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace PlayerShellCommon.Utils
{
    /// <summary>
    /// Pointer events on any UI element (a Text too) as UnityEvents on the element: UIListener.Get(transform).onClick,
    /// onPointerDown/Up, onBeginDrag, onDrag, onEndDrag.
    /// </summary>
    public class UIListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class PointerEvent : UnityEvent<PointerEventData> { }

        /// <summary>
        /// The events are created inline, so a handler never invokes a null event, even on a
        /// listener added at run time.
        /// </summary>
        public UnityEvent onClick = new UnityEvent();
        public PointerEvent onPointerDown = new PointerEvent();
        public PointerEvent onPointerUp = new PointerEvent();
        public PointerEvent onBeginDrag = new PointerEvent();
        public PointerEvent onDrag = new PointerEvent();
        public PointerEvent onEndDrag = new PointerEvent();

        public static UIListener Get(Transform transform)
        {
            var listener = transform.GetComponent<UIListener>();
            // Reuses a listener that is already on the object, so repeated Get calls share one
            // component and their subscriptions pile up on the same events.
            return listener != null ? listener : transform.gameObject.AddComponent<UIListener>();
        }

        /// <summary>
        /// The click event takes no argument, so eventData is dropped here.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
        public void OnPointerDown(PointerEventData eventData) { onPointerDown.Invoke(eventData); }
        public void OnPointerUp(PointerEventData eventData) { onPointerUp.Invoke(eventData); }
        public void OnBeginDrag(PointerEventData eventData) { onBeginDrag.Invoke(eventData); }
        public void OnDrag(PointerEventData eventData) { onDrag.Invoke(eventData); }
        public void OnEndDrag(PointerEventData eventData) { onEndDrag.Invoke(eventData); }
    }
}
