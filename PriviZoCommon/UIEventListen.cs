using UnityEngine;
using UnityEngine.EventSystems;

namespace PriviZo
{
    /// <summary>
    /// Pointer events of a UI object handed to delegates: Get adds the listener to the object (once) and returns it, and
    /// its onEnter, onExit, onDown, onUp and onClick are called with the event data.
    /// </summary>
    public class UIEventListen : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler
    {
        public delegate void PointerDelegate(PointerEventData eventData);

        public PointerDelegate onEnter;
        public PointerDelegate onExit;
        public PointerDelegate onDown;
        public PointerDelegate onUp;
        public PointerDelegate onClick;

        public static UIEventListen Get(GameObject go)
        {
            var listen = go.GetComponent<UIEventListen>();
            return listen != null ? listen : go.AddComponent<UIEventListen>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (onEnter != null) onEnter(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (onExit != null) onExit(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null) onDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null) onUp(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null) onClick(eventData);
        }
    }
}
