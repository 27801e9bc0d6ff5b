/*
 * Lets code attach click, down and up callbacks to any object without writing a handler class. Get
 * returns the object's existing listener or adds one, so repeated calls share one set of
 * delegates. The event system calls the three handlers, which forward to whichever delegate is set
 * and skip the unset ones.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Common
{
    /// <summary>
    /// Pointer events of one object as delegates (022, 051): Get adds the listener to the object once and returns it.
    /// </summary>
    public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public delegate void VoidDelegate(GameObject go);
        public delegate void PointerDelegate(GameObject go, PointerEventData eventData);

        /// <summary>
        /// Assigning with = replaces callbacks set by other callers, while += keeps them.
        /// </summary>
        public VoidDelegate onClick;
        public PointerDelegate onDownEvent;
        public PointerDelegate onUpEvent;

        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null) listener = go.AddComponent<EventTriggerListener>();
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null) onClick(gameObject);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onDownEvent != null) onDownEvent(gameObject, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onUpEvent != null) onUpEvent(gameObject, eventData);
        }
    }
}
