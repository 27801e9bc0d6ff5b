/*
 * Polls the left mouse button every frame and turns it into static down, drag, up and click events
 * for UI objects under the canvas tagged BookCanvas. Update runs the press, drag and release
 * checks in that order. The press records the position and whether the EventSystem had a selected
 * object. On release, that flag and the drag flag decide whether a click is raised as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Tomato.FSM;

namespace ObjectSelectPlugin.Scripts
{
    public class UIParserEvent : MonoBehaviour
    {
        public static event Action<GameObject, Vector2> MouseLUp;       //鼠标左键弹起
        public static event Action<GameObject, Vector2> MouseLDown;     //鼠标左键按下
        public static event Action<GameObject, Vector2> MouseLDrag;     //鼠标左键拖拽
        public static event Action<GameObject, Vector2> MouseLClick;    //鼠标左键点击UI
        private List<RaycastResult> _results = new List<RaycastResult>();

        private bool _isDrag = false;
        private bool _isEventSystem = false;
        private GameObject _onClickUI;
        private Vector3 _downPos;

        PointerEventData _eventDataCurrentPosition;

        private Transform mBookCanvas;

        private void Awake()
        {
            GameObject localGo = GameObject.FindGameObjectWithTag("BookCanvas");
            if (localGo == null)
            {
                return;
            }
            mBookCanvas = localGo.transform;
        }

        /// <summary>
        /// The PointerEventData is created once an EventSystem exists and is reused for every
        /// raycast.
        /// </summary>
        void Update()
        {
            if (EventSystem.current == null)
                return;

            if (_eventDataCurrentPosition == null)
            {
                _eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            }

            MouseLButtonDown();

            MouseLButtonDrag();

            MouseLButtonUp();
        }

        private void MouseLButtonDown()
        {
            if (Input.GetMouseButtonDown((int)InputDeviceButtonType.Mouse_Left))
            {
                _onClickUI = null;
                _isDrag = false;

                _results.Clear();
                _isEventSystem = false;

                // Read at press time: when an object is selected, drag events are skipped for this
                // press, and a click needs the release to land over that same object.
                _isEventSystem = (bool)(EventSystem.current.currentSelectedGameObject);

                GameObject uiGo = GetUIGO();
                // A press with nothing under the book canvas raises no down event and leaves
                // _downPos unchanged.
                if (uiGo == null)
                    return;

                _downPos = Input.mousePosition;

                if (MouseLDown != null)
                    MouseLDown(uiGo, Input.mousePosition);

                if (_isEventSystem)
                    _onClickUI = uiGo;
            }
        }

        private void MouseLButtonDrag()
        {
            if (Input.GetMouseButton((int)InputDeviceButtonType.Mouse_Left))
            {
                // _downPos moves to each new position, so the drag event fires only on frames
                // where the mouse moved.
                if (_isEventSystem || _downPos == Input.mousePosition)
                    return;

                _isDrag = true;
                _downPos = Input.mousePosition;

                GameObject uiGo = GetUIGO();
                if (uiGo == null)
                    return;

                if (MouseLDrag != null)
                    MouseLDrag(uiGo, Input.mousePosition);
            }
        }

        private void MouseLButtonUp()
        {
            if (Input.GetMouseButtonUp((int)InputDeviceButtonType.Mouse_Left))
            {
                GameObject uiGo = GetUIGO();
                if (uiGo == null)
                    return;

                if (MouseLUp != null)
                    MouseLUp(uiGo, Input.mousePosition);


                //点击事件
                if ((_isEventSystem || _isDrag) && (_onClickUI == null || _onClickUI != uiGo))
                    return;

                // Reaching here means either no drag happened, or an object was selected and is
                // also under the release; in that second case the click reports the selected
                // object. _downPos is still the press position, because a drag blocks the click.
                uiGo = _isEventSystem ? EventSystem.current.currentSelectedGameObject : uiGo;

                if (MouseLClick != null)
                    MouseLClick(uiGo, _downPos);
            }
        }

        /// <summary>
        /// Returns the topmost raycast hit only when its root transform is the BookCanvas object,
        /// so the tagged canvas must be a root; otherwise it returns null.
        /// </summary>
        private GameObject GetUIGO()
        {
            if (mBookCanvas == null)
            {
                return null;
            }
            _eventDataCurrentPosition.position = Input.mousePosition;
            EventSystem.current.RaycastAll(_eventDataCurrentPosition, _results);
            GameObject go = _results.Count == 0 ? null : _results[0].gameObject;
            if (_results.Count == 0 || _results[0].gameObject == null)
            {
                return null;
            }
            go = _results[0].gameObject;
            if (go.transform.root != mBookCanvas)
            {
                return null;
            }
            return go;
        }
    }
}
