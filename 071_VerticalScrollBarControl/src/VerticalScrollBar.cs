/*
 * Implements a vertical scroll bar built from four child UI objects: a background, a draggable
 * handle inside it, and up and down arrow buttons. The current value lives in _scrollValue and
 * maps linearly to the handle's anchored y position, which SetScrollValue writes and OnDrag reads
 * back; ScrollValueChangedObserver is notified after a drag step or a successful SetScrollValue.
 * Start must run before the handle can be positioned: it looks up the children, hooks pointer,
 * hover and click listeners on their ObjectStatus and Button components, and derives the page,
 * line and wheel steps from the range. Update turns a held pointer into a repeating coroutine
 * after a one-second hold, and applies mouse-wheel input while any part is hovered.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;


/// <summary>
/// 垂直滚动条控制类
/// </summary>
namespace VerticalScrollBarControl
{
    /// <summary>
    /// The drag interfaces are implemented on the root object, and OnDrag accepts a drag only when
    /// its press landed on the handle itself, not on the background or an arrow.
    /// </summary>
    public class VerticalScrollBar : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// 长按多久之后触发滚动加速
        /// </summary>
        private const float LONG_PRESS_DURATION_THRESHOLD = 1.0f;

        /// <summary>
        /// 最小值
        /// </summary>
        [SerializeField]
        private float _minScrollValue = 0;

        /// <summary>
        /// 最大值
        /// </summary>
        [SerializeField]
        private float _maxScrollValue = 100;

        /// <summary>
        /// 当前指示位置
        /// </summary>
        [SerializeField]
        private float _scrollValue = 0;

        /// <summary>
        /// 按下背景每页数值
        /// </summary>
        [SerializeField]
        private float _pageSize = 10;

        /// <summary>
        /// 按下上下按钮每次数值
        /// </summary>
        [SerializeField]
        private float _lineSize = 1;

        /// <summary>
        /// 滚轮滚动每次数值
        /// </summary>
        private float _mouseWheelSize = 0;

        /// <summary>
        /// 滚动条指示位置
        /// </summary>
        private RectTransform _scrollHandler = null;

        /// <summary>
        /// 滚动条指示位置拖拽标志位
        /// </summary>
        private bool _pointerDown = false;

        /// <summary>
        /// 鼠标最近一次点击的位置
        /// </summary>
        private Vector2 _pointerDownPos;

        /// <summary>
        /// 滚动条背景
        /// </summary>
        private RectTransform _background = null;

        /// <summary>
        /// 向上箭头
        /// </summary>
        private RectTransform _upButton = null;

        /// <summary>
        /// 向下箭头
        /// </summary>
        private RectTransform _downButton = null;

        /// <summary>
        /// 滚动条指示位置鼠标悬浮标志位
        /// </summary>
        private bool _scrollHandlerSelect = false;

        /// <summary>
        /// 滚动条背景鼠标悬浮标志位
        /// </summary>
        private bool _backgroundSelect = false;

        /// <summary>
        /// 向上箭头鼠标悬浮标志位
        /// </summary>
        private bool _upButtonSelect = false;

        /// <summary>
        /// 向下箭头鼠标悬浮标志位
        /// </summary>
        private bool _downButtonSelect = false;

        /// <summary>
        /// 滚动条背景鼠标按下标志位
        /// </summary>
        private bool _backgroundPointerDown = false;

        /// <summary>
        /// 向上箭头鼠标按下标志位
        /// </summary>
        private bool _upButtonPointerDown = false;

        /// <summary>
        /// 向下箭头鼠标按下标志位
        /// </summary>
        private bool _downButtonPointerDown = false;

        /// <summary>
        /// 上下箭头按下状态，用于判断长按时长
        /// </summary>
        private float _pointerDownTime = 0;

        /// <summary>
        /// 长按滚动协程是否已开启
        /// </summary>
        private bool _longPressCoroutineStarted = false;

        /// <summary>
        /// 滚动条控件状态
        /// </summary>
        private Common.Common.ObjectStatus _bgObjectStatus = null;
        /// <summary>
        /// Kept, like _bgObjectStatus, so Update can hand this component's PointerEventData to the
        /// long-press coroutine for that arrow.
        /// </summary>
        private Common.Common.ObjectStatus _upBtnObjectStatus = null;
        private Common.Common.ObjectStatus _downBtnObjectStatus = null;

        /// <summary>
        /// 滚动条指示位置发生变化之后的回调函数
        /// </summary>
        public System.Action<float> ScrollValueChangedObserver;

        /// <summary>
        /// 最小值属性
        /// </summary>
        public float MinScrollValue
        {
            get
            {
                return _minScrollValue;
            }
            set
            {
                _minScrollValue = value;
                // Reapplying the current value re-clamps it to the new bounds and moves the
                // handle. Before Start has found the parts, the value is only stored.
                SetScrollValue(_scrollValue);
            }
        }

        /// <summary>
        /// 最大值属性
        /// </summary>
        public float MaxScrollValue
        {
            get
            {
                return _maxScrollValue;
            }
            set
            {
                _maxScrollValue = value;
                // Re-clamps and repositions in the same way as MinScrollValue. Lowering the
                // maximum below the current value pulls the value down to the new maximum.
                SetScrollValue(_scrollValue);
            }
        }

        /// <summary>
        /// 当前指示位置属性
        /// </summary>
        public float ScrollValue
        {
            get
            {
                return _scrollValue;
            }
            set
            {
                // Every write from outside goes through SetScrollValue, so the value is clamped to
                // the range and the observer fires. Its return code is dropped here.
                SetScrollValue(value);
            }
        }

        /// <summary>
        /// 按下背景每页数值属性
        /// </summary>
        public float PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                // Unlike SetPageSize, this setter accepts negative values.
                _pageSize = value;
            }
        }

        /// <summary>
        /// 按下上下按钮每次数值属性
        /// </summary>
        public float LineSize
        {
            get
            {
                return _lineSize;
            }
            set
            {
                // Unlike SetLineSize, this setter accepts negative values.
                _lineSize = value;
            }
        }

        /// <summary>
        /// 指示位置拖拽开始事件
        /// </summary>
        /// <param name="eventData"></param>
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            // Stores the press position as the base for the first drag delta. OnDrag moves it
            // forward after each event, so movement is applied one step at a time.
            _pointerDownPos = eventData.position;
            _pointerDown = true;
        }

        /// <summary>
        /// 指示位置拖拽事件
        /// </summary>
        /// <param name="eventData"></param>
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            // If Start did not find the background or the handle, dragging does nothing.
            if (null == _background || null == _scrollHandler)
            {
                return;
            }

            // A drag is honoured only between OnBeginDrag and OnEndDrag, and only when its press
            // raycast hit the handle's own object.
            if (!_pointerDown || _scrollHandler.gameObject != eventData.pointerPressRaycast.gameObject)
            {
                return;
            }

            /// 最大值应大于最小值
            if (_minScrollValue >= _maxScrollValue)
            {
                return;
            }

            // Moves the handle by the pointer's vertical screen delta since the last event.
            // Example: a handle at y -60 with the pointer moved up 10 ends at y -50.
            Vector3 scrollHandlerPosition = new Vector3(_scrollHandler.anchoredPosition.x, _scrollHandler.anchoredPosition.y + (eventData.position.y - _pointerDownPos.y), 0);
            // Keeps the handle inside the background. Anchored y is measured downward from the
            // top, so the handle ranges from -(handle height / 2) at the top to -(background
            // height - handle height / 2) at the bottom. For a 200-high background and a 40-high
            // handle, that is -20 to -180.
            scrollHandlerPosition.y = Mathf.Clamp(scrollHandlerPosition.y, -(_background.rect.height - _scrollHandler.rect.height * 0.5f), -(_scrollHandler.rect.height * 0.5f));

            _scrollHandler.anchoredPosition = scrollHandlerPosition;
            _pointerDownPos = eventData.position;
            // Inverse of the mapping in SetScrollValue. With background 200, handle 40 and range 0
            // to 100, y -60 gives (60 - 20) / 160 = 0.25, which scales to 25 before the minimum is
            // added.
            _scrollValue = (_maxScrollValue - _minScrollValue) * ((-_scrollHandler.anchoredPosition.y - _scrollHandler.rect.height * 0.5f) / (_background.rect.height - _scrollHandler.rect.height));
            _scrollValue += _minScrollValue;

            // The value is written directly rather than through SetScrollValue, so the handle is
            // not repositioned again. The clamp above already keeps the value inside the range.
            if (null != ScrollValueChangedObserver)
                ScrollValueChangedObserver(_scrollValue);
        }

        /// <summary>
        /// 指示位置拖拽结束事件
        /// </summary>
        /// <param name="eventData"></param>
        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            // Clearing the flag makes any later OnDrag without a fresh OnBeginDrag return early.
            _pointerDown = false;
        }

        void Start()
        {
            /// 由于背景、指示条、上箭头、下箭头各自检测自己相关的交互操作，因此无法统一放在背景的gameobject上，添加对应的脚本进行处理，需要逐个gameobject进行检测
            
            Common.Common.ObjectStatus objSTatus = null;

            // Children are found by fixed paths, so the names Background,
            // Background/ScrollHandler, UpButton and DownButton must match the hierarchy. A child
            // that is not found leaves its field null, and its setup is skipped.
            _background = transform.Find("Background") as RectTransform;
            if (null != _background)
            {
                /// 添加滚动条背景交互脚本
                _bgObjectStatus = _background.GetComponent<Common.Common.ObjectStatus>();
                // ScrollAPage is added right after BackgroundPointerDown, so a single press both
                // starts the long-press timer and moves one page immediately.
                _bgObjectStatus.OnPointerDwon.AddListener(BackgroundPointerDown);
                _bgObjectStatus.OnPointerDwon.AddListener(ScrollAPage);

                _bgObjectStatus.OnPointerUp.AddListener(BackgroundPointerUp);
                _bgObjectStatus.OnPointerExit.AddListener(BackgroundPointerExit);

                // Select and deselect set _backgroundSelect, which Update checks before reading
                // the mouse wheel.
                _bgObjectStatus.OnSelect.AddListener(BackgroundSelect);
                _bgObjectStatus.OnDeselect.AddListener(BackgroundDeselect);
            }

            _scrollHandler = transform.Find("Background/ScrollHandler") as RectTransform;
            if (null != _scrollHandler)
            {
                /// 添加滚动条指示交互脚本
                objSTatus = _scrollHandler.GetComponent<Common.Common.ObjectStatus>();

                // The handle gets no pointer-down listeners. Its presses are handled by the drag
                // interfaces on this component.
                objSTatus.OnSelect.AddListener(ScrollHandlerSelect);
                objSTatus.OnDeselect.AddListener(ScrollHandlerDeselect);
            }

            _upButton = transform.Find("UpButton") as RectTransform;
            if (null != _upButton)
            {
                /// 添加上箭头鼠标点击逻辑
                _upButton.GetComponent<Button>().onClick.AddListener(ScrollUpALine);

                /// 添加上箭头交互脚本
                _upBtnObjectStatus = _upButton.GetComponent<Common.Common.ObjectStatus>();
                // Pointer down, up and exit drive the long-press state. The Button's onClick
                // listener above adds a single line step per click.
                _upBtnObjectStatus.OnPointerDwon.AddListener(UpButtonPointerDown);
                _upBtnObjectStatus.OnPointerUp.AddListener(UpButtonPointerUp);
                _upBtnObjectStatus.OnPointerExit.AddListener(UpButtonPointerExit);

                _upBtnObjectStatus.OnSelect.AddListener(UpButtonSelect);
                _upBtnObjectStatus.OnDeselect.AddListener(UpButtonDeselect);
            }

            _downButton = transform.Find("DownButton") as RectTransform;
            if (null != _downButton)
            {
                /// 添加下箭头鼠标点击逻辑
                _downButton.GetComponent<Button>().onClick.AddListener(ScrollDownALine);

                /// 添加下箭头交互脚本
                _downBtnObjectStatus = _downButton.GetComponent<Common.Common.ObjectStatus>();
                // Mirrors the up arrow's wiring, with the step going toward the maximum.
                _downBtnObjectStatus.OnPointerDwon.AddListener(DownButtonPointerDown);
                _downBtnObjectStatus.OnPointerUp.AddListener(DownButtonPointerUp);
                _downBtnObjectStatus.OnPointerExit.AddListener(DownButtonPointerExit);

                _downBtnObjectStatus.OnSelect.AddListener(DownButtonSelect);
                _downBtnObjectStatus.OnDeselect.AddListener(DownButtonDeselect);
            }

            /// 初始化页长、行长、滚轮每次滚动长度
            float scrollRange = _maxScrollValue - _minScrollValue;
            // Overwrites any serialized page and line sizes. A range of 0 to 100 gives a page of
            // 10, a line of 1 and a wheel step of 2.5. SetScrollRange does not recompute these
            // later.
            _pageSize = scrollRange / 10;
            _lineSize = scrollRange / 100;
            _mouseWheelSize = _pageSize * 0.25f;

            /// 设置当前指示位置
            SetScrollValue(_scrollValue);
        }

        void Update()
        {
            /// 长按计时，开启长按滚动的协程
            if (_backgroundPointerDown && Time.time - _pointerDownTime >= LONG_PRESS_DURATION_THRESHOLD)
            {
                // This flag is shared by all three parts and is cleared only by pointer up or
                // exit, so at most one repeat coroutine starts per hold. Example: for a press at
                // time 5.0, the coroutine starts on the first frame at or after 6.0.
                if (!_longPressCoroutineStarted)
                {
                    _longPressCoroutineStarted = true;
                    // Passes the event data kept by the component. The coroutine uses its camera
                    // to convert the handle's position to screen space.
                    StartCoroutine(LongPressScrollAPage(_bgObjectStatus.PointerEventData));
                }
            }

            // _pointerDownTime is a single shared timestamp. Each part's pointer-down handler sets
            // it only when that part's own flag was clear.
            if (_upButtonPointerDown && Time.time - _pointerDownTime >= LONG_PRESS_DURATION_THRESHOLD)
            {
                if (!_longPressCoroutineStarted)
                {
                    _longPressCoroutineStarted = true;
                    StartCoroutine(LongPressScrollUpALine(_upBtnObjectStatus.PointerEventData));
                }
            }

            if (_downButtonPointerDown && Time.time - _pointerDownTime >= LONG_PRESS_DURATION_THRESHOLD)
            {
                if (!_longPressCoroutineStarted)
                {
                    _longPressCoroutineStarted = true;
                    StartCoroutine(LongPressScrollDownALine(_downBtnObjectStatus.PointerEventData));
                }
            }

            /// 如果鼠标在控件上(背景、指示或者上下箭头)
            if (_backgroundSelect || _scrollHandlerSelect || _upButtonSelect || _downButtonSelect)
            {
                /// 滚轮滚动，向上滚动
                if (Input.GetAxisRaw("Mouse ScrollWheel") > 0)
                {
                    // Wheel up lowers the value, moving the handle toward the top. With a range of
                    // 0 to 100, each frame of wheel input moves it by 2.5.
                    SetScrollValue(_scrollValue - _mouseWheelSize);
                }
                /// 滚轮滚动，向下滚动
                else if (Input.GetAxisRaw("Mouse ScrollWheel") < 0)
                {
                    SetScrollValue(_scrollValue + _mouseWheelSize);
                }
            }
        }

        void OnDestroy()
        {
            /// 未添加至事件系统的删除无效行，仅用于在unity实体删除时释放相关资源
            Common.Common.ObjectStatus objSTatus = null;
            if (null != _background)
            {
                // A Button on the background is optional here; Start adds no listener to one.
                Button bgButton = _background.GetComponent<Button>();
                if (null != bgButton)
                    bgButton.onClick.RemoveAllListeners();

                objSTatus = _background.GetComponent<Common.Common.ObjectStatus>();
                // RemoveAllListeners clears listeners added from script, which is how Start
                // attached all of them.
                objSTatus.OnPointerDwon.RemoveAllListeners();
                objSTatus.OnPointerUp.RemoveAllListeners();
                objSTatus.OnPointerExit.RemoveAllListeners();

                objSTatus.OnSelect.RemoveAllListeners();
                objSTatus.OnDeselect.RemoveAllListeners();
            }

            if (null != _scrollHandler)
            {
                objSTatus = _scrollHandler.GetComponent<Common.Common.ObjectStatus>();
                objSTatus.OnSelect.RemoveAllListeners();
                objSTatus.OnDeselect.RemoveAllListeners();
            }

            if (null != _upButton)
            {
                _upButton.GetComponent<Button>().onClick.RemoveAllListeners();

                objSTatus = _upButton.GetComponent<Common.Common.ObjectStatus>();
                objSTatus.OnPointerDwon.RemoveAllListeners();
                objSTatus.OnPointerUp.RemoveAllListeners();
                objSTatus.OnPointerExit.RemoveAllListeners();

                objSTatus.OnSelect.RemoveAllListeners();
                objSTatus.OnDeselect.RemoveAllListeners();
            }

            if (null != _downButton)
            {
                _downButton.GetComponent<Button>().onClick.RemoveAllListeners();

                objSTatus = _downButton.GetComponent<Common.Common.ObjectStatus>();
                objSTatus.OnPointerDwon.RemoveAllListeners();
                objSTatus.OnPointerUp.RemoveAllListeners();
                objSTatus.OnPointerExit.RemoveAllListeners();

                objSTatus.OnSelect.RemoveAllListeners();
                objSTatus.OnDeselect.RemoveAllListeners();
            }
        }

        /// <summary>
        /// 调整滚动范围
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        public int SetScrollRange(float minValue, float maxValue)
        {
            // Returns 1 when the range is empty or inverted, 2 when the minimum is negative or the
            // maximum is not positive, and 0 once it is applied. Nothing is thrown, so callers
            // must check the code.
            if (minValue >= maxValue)
            {
                return 1;
            }
            if (minValue < 0 || maxValue <= 0)
            {
                return 2;
            }

            /// 等比设置指示位置
            float relativePos = (_maxScrollValue != _minScrollValue) ?
                (_scrollValue - _minScrollValue) / (_maxScrollValue - _minScrollValue) : 0;

            // relativePos was measured against the old bounds before they are replaced. A value of
            // 25 in 0 to 100 is 0.25, which becomes 50 in a new range of 0 to 200. An old range of
            // zero width counts as the top.
            _minScrollValue = minValue;
            _maxScrollValue = maxValue;

            // The rescaled value goes through SetScrollValue, which clamps it, moves the handle
            // and notifies the observer.
            SetScrollValue((_maxScrollValue - _minScrollValue) * relativePos + _minScrollValue);

            return 0;
        }

        /// <summary>
        /// 调整当前指示位置
        /// </summary>
        /// <param name="scrollValue"></param>
        private int SetScrollValue(float scrollValue)
        {
            // Returns 4 while the background or handle has not been found, for example before
            // Start runs. The value is still stored, and Start applies it.
            _scrollValue = scrollValue;
            if (null == _background || null == _scrollHandler)
            {
                return 4;
            }

            // Clamping happens before the range check, so with an inverted range the value is
            // still stored, but the handle stays put and the observer is not called.
            if (_scrollValue < _minScrollValue)
            {
                _scrollValue = _minScrollValue;
            }
            else if (_scrollValue > _maxScrollValue)
            {
                _scrollValue = _maxScrollValue;
            }

            /// 最大值应大于最小值
            if (_minScrollValue >= _maxScrollValue)
            {
                return 2;
            }

            // Maps the value linearly onto the handle's anchored y. With background 200, handle 40
            // and range 0 to 100, value 25 gives -20 - 160 * 0.25 = -60. The minimum sits at -20
            // and the maximum at -180.
            float localPosY = -_scrollHandler.rect.height * 0.5f - (_background.rect.height - _scrollHandler.rect.height) * ((_scrollValue - _minScrollValue) / (_maxScrollValue - _minScrollValue));
            _scrollHandler.anchoredPosition = new Vector3(_scrollHandler.anchoredPosition.x, localPosY, 0);

            // The observer fires on every successful call, even when the value did not change.
            if (null != ScrollValueChangedObserver)
                ScrollValueChangedObserver(_scrollValue);
            return 0;
        }

        /// <summary>
        /// 调整背景点击每页数值
        /// </summary>
        /// <param name="pageSize"></param>
        public int SetPageSize(float pageSize)
        {
            // Negative sizes are refused with code 1. Zero is accepted, and then background clicks
            // leave the value unchanged.
            if (pageSize < 0)
            {
                return 1;
            }
            _pageSize = pageSize;
            return 0;
        }

        /// <summary>
        /// 调整上下箭头点击每次数值
        /// </summary>
        /// <param name="lineSize"></param>
        public int SetLineSize(float lineSize)
        {
            // Same rule as SetPageSize: negative sizes return 1, and zero makes the arrow steps
            // leave the value unchanged.
            if (lineSize < 0)
            {
                return 1;
            }
            _lineSize = lineSize;
            return 0;
        }

        /// <summary>
        /// 背景点击响应事件
        /// </summary>
        private void ScrollAPage(PointerEventData eventData)
        {
            if (null == _scrollHandler)
            {
                return;
            }

            /// 最大值应大于最小值
            if (_minScrollValue >= _maxScrollValue)
            {
                return;
            }

            // Compares the live mouse position with the handle's screen position. A press above
            // the handle moves one page toward the minimum, and a press at or below it moves one
            // page toward the maximum. The camera comes from the event data, but the mouse
            // position is read from Input, not from the event.
            Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(eventData.enterEventCamera, _scrollHandler.position);
            Vector3 pointerDownPos = Input.mousePosition;

            float scrollValue = 0;
            if (pointerDownPos.y > screenPos.y)
            {
                scrollValue = _scrollValue - _pageSize;
            }
            else
            {
                scrollValue = _scrollValue + _pageSize;
            }
            SetScrollValue(scrollValue);
        }

        /// <summary>
        /// 上箭头点击响应事件
        /// </summary>
        private void ScrollUpALine()
        {
            /// 最大值应大于最小值
            if (_minScrollValue >= _maxScrollValue)
            {
                return;
            }

            // SetScrollValue clamps the result, so holding the arrow at the top keeps the value at
            // the minimum.
            float scrollValue = _scrollValue - _lineSize;
            SetScrollValue(scrollValue);
        }

        /// <summary>
        /// 下箭头点击响应事件
        /// </summary>
        private void ScrollDownALine()
        {
            /// 最大值应大于最小值
            if (_minScrollValue >= _maxScrollValue)
            {
                return;
            }

            float scrollValue = _scrollValue + _lineSize;
            SetScrollValue(scrollValue);
        }

        /// <summary>
        /// 背景鼠标悬浮事件
        /// </summary>
        private void BackgroundSelect()
        {
            // One of four hover flags; Update applies wheel input whenever any of them is set.
            _backgroundSelect = true;
        }

        /// <summary>
        /// 背景鼠标解除悬浮事件
        /// </summary>
        private void BackgroundDeselect()
        {
            _backgroundSelect = false;
        }

        /// <summary>
        /// 背景鼠标按下事件
        /// </summary>
        /// <param name="pointerEventData"></param>
        private void BackgroundPointerDown(PointerEventData pointerEventData)
        {
            // The timestamp is taken only on the first down of a hold, so repeated down events do
            // not restart Update's one-second wait.
            if (!_backgroundPointerDown)
            {
                _pointerDownTime = Time.time;
            }
            _backgroundPointerDown = true;
        }

        /// <summary>
        /// 背景鼠标抬起事件
        /// </summary>
        private void BackgroundPointerUp()
        {
            // Both pointer up and pointer exit end the hold and re-arm the long-press start.
            // Leaving the background while pressed therefore stops the repeat.
            _backgroundPointerDown = false;
            _longPressCoroutineStarted = false;
        }

        /// <summary>
        /// 背景鼠标退出事件
        /// </summary>
        private void BackgroundPointerExit()
        {
            _backgroundPointerDown = false;
            _longPressCoroutineStarted = false;
        }

        /// <summary>
        /// 指示位置鼠标悬浮事件
        /// </summary>
        private void ScrollHandlerSelect()
        {
            _scrollHandlerSelect = true;
        }

        /// <summary>
        /// 指示位置鼠标解除事件
        /// </summary>
        private void ScrollHandlerDeselect()
        {
            _scrollHandlerSelect = false;
        }

        /// <summary>
        /// 上箭头鼠标悬浮事件
        /// </summary>
        private void UpButtonSelect()
        {
            _upButtonSelect = true;
        }

        /// <summary>
        /// 上箭头鼠标解除悬浮事件
        /// </summary>
        private void UpButtonDeselect()
        {
            _upButtonSelect = false;
        }

        /// <summary>
        /// 上箭头鼠标按下事件
        /// </summary>
        private void UpButtonPointerDown(PointerEventData eventData)
        {
            if (!_upButtonPointerDown)
            {
                _pointerDownTime = Time.time;
            }
            _upButtonPointerDown = true;
        }

        /// <summary>
        /// 上箭头鼠标抬起事件
        /// </summary>
        private void UpButtonPointerUp()
        {
            // Same reset as on the background, so releasing or leaving the arrow ends its repeat
            // loop at the next check.
            _upButtonPointerDown = false;
            _longPressCoroutineStarted = false;
        }

        /// <summary>
        /// 上箭头鼠标退出事件
        /// </summary>
        private void UpButtonPointerExit()
        {
            _upButtonPointerDown = false;
            _longPressCoroutineStarted = false;
        }

        /// <summary>
        /// 下箭头鼠标悬浮事件
        /// </summary>
        private void DownButtonSelect()
        {
            _downButtonSelect = true;
        }

        /// <summary>
        /// 下箭头鼠标解除悬浮事件
        /// </summary>
        private void DownButtonDeselect()
        {
            _downButtonSelect = false;
        }

        /// <summary>
        /// 下箭头鼠标按下事件
        /// </summary>
        private void DownButtonPointerDown(PointerEventData eventData)
        {
            if (!_downButtonPointerDown)
            {
                _pointerDownTime = Time.time;
            }
            _downButtonPointerDown = true;
        }

        /// <summary>
        /// 下箭头鼠标抬起事件
        /// </summary>
        private void DownButtonPointerUp()
        {
            _downButtonPointerDown = false;
            _longPressCoroutineStarted = false;
        }

        /// <summary>
        /// 下箭头鼠标退出事件
        /// </summary>
        private void DownButtonPointerExit()
        {
            _downButtonPointerDown = false;
            _longPressCoroutineStarted = false;
        }

        /// <summary>
        /// 背景点击响应长按事件
        /// </summary>
        /// <param name="eventData"></param>
        private IEnumerator LongPressScrollAPage(PointerEventData eventData)
        {
            // The pointer's height is captured once. The loop then pages every 0.125 seconds,
            // eight times a second, until the handle's screen y reaches or passes that height, or
            // the background is released.
            Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(eventData.enterEventCamera, _scrollHandler.position);
            Vector3 pointerDownPos = Input.mousePosition;
            WaitForSeconds waitInterval = new WaitForSeconds(0.125f);

            if (pointerDownPos.y > screenPos.y)
            {
                while (screenPos.y < pointerDownPos.y)
                {
                    if(!_backgroundPointerDown)
                    {
                        yield break;
                    }
                    // ScrollAPage reads the live mouse position, so each step's direction follows
                    // the current pointer, while the stop test uses the captured height.
                    ScrollAPage(eventData);

                    yield return waitInterval;
                    // The handle's position is sampled after the wait, so the loop test sees the
                    // step just made.
                    screenPos = RectTransformUtility.WorldToScreenPoint(eventData.enterEventCamera, _scrollHandler.position);
                }
            }
            else
            {
                while (screenPos.y > pointerDownPos.y)
                {
                    if (!_backgroundPointerDown)
                    {
                        yield break;
                    }
                    ScrollAPage(eventData);

                    yield return waitInterval;
                    screenPos = RectTransformUtility.WorldToScreenPoint(eventData.enterEventCamera, _scrollHandler.position);
                }
            }
        }

        /// <summary>
        /// 上箭头点击响应长按事件
        /// </summary>
        /// <param name="eventData"></param>
        private IEnumerator LongPressScrollUpALine(PointerEventData eventData)
        {
            // Steps up one line every 0.125 seconds while the handle's screen y is below the
            // captured pointer height and the up arrow is still held.
            Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(eventData.enterEventCamera, _scrollHandler.position);
            Vector3 pointerDownPos = Input.mousePosition;
            WaitForSeconds waitInterval = new WaitForSeconds(0.125f);
            while (screenPos.y < pointerDownPos.y)
            {
                if (!_upButtonPointerDown)
                {
                    yield break;
                }
                ScrollUpALine();

                yield return waitInterval;
                screenPos = RectTransformUtility.WorldToScreenPoint(eventData.enterEventCamera, _scrollHandler.position);
            }
        }

        /// <summary>
        /// 下箭头点击响应长按事件
        /// </summary>
        /// <param name="eventData"></param>
        private IEnumerator LongPressScrollDownALine(PointerEventData eventData)
        {
            // Steps down one line every 0.125 seconds while the handle's screen y is above the
            // captured pointer height and the down arrow is still held.
            Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(eventData.enterEventCamera, _scrollHandler.position);
            Vector3 pointerDownPos = Input.mousePosition;
            WaitForSeconds waitInterval = new WaitForSeconds(0.125f);
            while (screenPos.y > pointerDownPos.y)
            {
                if (!_downButtonPointerDown)
                {
                    yield break;
                }
                ScrollDownALine();

                yield return waitInterval;
                screenPos = RectTransformUtility.WorldToScreenPoint(eventData.enterEventCamera, _scrollHandler.position);
            }
        }
    }
}
