/*
 * Forwards this object's pointer down, up and exit, and its select and deselect callbacks, to
 * UnityEvents that can be wired in the Inspector. The interfaces are implemented explicitly, so
 * the handlers are reached only through the event system or an interface cast. Only pointer down
 * passes its data to listeners; up and exit just record it in PointerEventData.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Common.Common
{
    /// <summary>
    /// Reports the pointer and selection events of its object as UnityEvents; PointerEventData is the last pointer
    /// event's data.
    /// </summary>
    public class ObjectStatus : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Unity serializes and shows a generic UnityEvent in the Inspector only through a concrete
        /// Serializable subclass like this.
        /// </summary>
        [System.Serializable]
        public class PointerEvent : UnityEvent<PointerEventData> { }

        public PointerEvent OnPointerDwon = new PointerEvent();
        public UnityEvent OnPointerUp = new UnityEvent();
        public UnityEvent OnPointerExit = new UnityEvent();
        public UnityEvent OnSelect = new UnityEvent();
        public UnityEvent OnDeselect = new UnityEvent();

        /// <summary>
        /// This is null until the first pointer event, and select and deselect never change it.
        /// </summary>
        public PointerEventData PointerEventData { get; private set; }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            PointerEventData = eventData;
            OnPointerDwon.Invoke(eventData);
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            PointerEventData = eventData;
            OnPointerUp.Invoke();
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            PointerEventData = eventData;
            OnPointerExit.Invoke();
        }

        void ISelectHandler.OnSelect(BaseEventData eventData)
        {
            OnSelect.Invoke();
        }

        void IDeselectHandler.OnDeselect(BaseEventData eventData)
        {
            OnDeselect.Invoke();
        }
    }
}
