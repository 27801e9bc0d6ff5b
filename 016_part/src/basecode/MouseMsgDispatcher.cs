using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace basecode
{
    /// <summary>The mouse buttons a handler is told of (Input's button numbers 0, 1, 2).</summary>
    public enum MOUSE_BUTTON
    {
        LEFT = 0,
        RIGHT = 1,
        MIDDLE = 2,
    }

    /// <summary>A receiver of the dispatcher's pointer messages; true means the message is used up.</summary>
    public interface IMouseMsgHandler
    {
        bool HandlePointerDown(Vector3 mousePosition, MOUSE_BUTTON mouseButton);
        bool HandlePointerUp(Vector3 mousePosition, MOUSE_BUTTON mouseButton);
        bool HandlePointerClick(Vector3 mousePosition, MOUSE_BUTTON mouseButton);
    }

    /// <summary>
    /// The base code's mouse message dispatcher, written from its callers (031): each frame a press,
    /// a release and a click (a release near where that button was pressed) of the left, right and
    /// middle buttons go to the registered handlers in the order they registered, until one returns true; a click on the
    /// program's UI goes to none.
    /// </summary>
    public class MouseMsgDispatcher : MonoSingleton<MouseMsgDispatcher>
    {
        private const float ClickDistance = 10f;

        private readonly List<IMouseMsgHandler> _handlers = new List<IMouseMsgHandler>();
        private readonly Vector3[] _downPositions = new Vector3[3];
        private readonly bool[] _pressed = new bool[3];

        public void RegistHandler(IMouseMsgHandler handler)
        {
            if (handler != null && !_handlers.Contains(handler))
                _handlers.Add(handler);
        }

        public void RemoveHandler(IMouseMsgHandler handler)
        {
            _handlers.Remove(handler);
        }

        /// <summary>Forgets every handler and any press in progress.</summary>
        public void Reset()
        {
            _handlers.Clear();
            for (int i = 0; i < _pressed.Length; i++)
                _pressed[i] = false;
        }

        private void Update()
        {
            for (int i = 0; i < _pressed.Length; i++)
            {
                var button = (MOUSE_BUTTON)i;
                Vector3 position = Input.mousePosition;
                if (Input.GetMouseButtonDown(i))
                {
                    _pressed[i] = true;
                    _downPositions[i] = position;
                    Dispatch(h => h.HandlePointerDown(position, button));
                }
                if (Input.GetMouseButtonUp(i))
                {
                    Dispatch(h => h.HandlePointerUp(position, button));
                    if (_pressed[i] && Vector3.Distance(_downPositions[i], position) <= ClickDistance && !IsPointerOverUI(position))
                        Dispatch(h => h.HandlePointerClick(position, button));
                    _pressed[i] = false;
                }
            }
        }

        /// <summary>
        /// Whether the topmost UI hit at a screen point is the program's UI (the hierarchy tagged MainCanvas, as 031's
        /// VLInputManager.isPointerOverUI tells it): a click there is the UI's, not one on the scene or the book's canvas.
        /// </summary>
        private static bool IsPointerOverUI(Vector3 position)
        {
            if (EventSystem.current == null)
                return false;
            var data = new PointerEventData(EventSystem.current) { position = position };
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, hits);
            return hits.Count > 0 && hits[0].gameObject.transform.root.CompareTag("MainCanvas");
        }

        private void Dispatch(System.Func<IMouseMsgHandler, bool> send)
        {
            // A copy: a handler may register or remove handlers while it is called.
            var handlers = new List<IMouseMsgHandler>(_handlers);
            foreach (var handler in handlers)
            {
                if (send(handler))
                    return;
            }
        }
    }
}
