/*
 * Drives a horizontal scroll bar made of a track, a draggable handle and left and right step
 * buttons, holding a float value inside a min–max range and showing it as the handle's x position.
 * Start finds the child parts by path and wires their pointer and selection events to private
 * handlers, and OnDestroy clears those events again. Programmatic changes go through
 * SetScrollValue, which clamps the value, places the handle and notifies
 * ScrollValueChangedObserver; dragging works the other way and derives the value from the handle
 * position. Update polls the press flags and a shared press timestamp to start one repeating
 * coroutine after a hold, and applies mouse-wheel steps while any part is selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

namespace HorizontalScrollBarControl
{
	/// <summary>
	/// Receives drag events directly and the other pointer and selection events through
	/// ObjectStatus components on its children, so the children must carry that component for Start
	/// to succeed.
	/// </summary>
	public class HorizontalScrollBar : MonoBehaviour, IBeginDragHandler,IDragHandler,IEndDragHandler
	{
		public float MinScrollValue
		{
			set
			{
				// The new bound is stored unchecked; re-applying the current value then clamps it
				// into the range and moves the handle, or returns early once the range is empty.
				_minScrollValue = value;
				SetScrollValue (_scrollValue);
			}
			get{ return _minScrollValue; }
		}

		public float MaxScrollValue
		{
			set
			{
				_maxScrollValue = value;
				SetScrollValue (_scrollValue);
			}
			get{ return _maxScrollValue; }
		}

		public float ScrollValue
		{
			set{ SetScrollValue (value); }
			get{ return _scrollValue; }
		}

		public float PageSize
		{
			// Unlike SetPageSize, this setter accepts negative sizes and leaves _mouseWheelSize
			// unchanged.
			set{ _pageSize = value; }
			get{ return _pageSize; }
		}

		public float LineSize
		{
			set{ _lineSize = value; }
			get{ return _lineSize;  }
		}

		void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
		{
			_pointerDownPos = eventData.position;
			_pointerDown = true;
		}

		void IDragHandler.OnDrag(PointerEventData eventData)
		{
			if (null == _background || null == _scrollHandler)
				return;

			// Drags that began anywhere other than on the handle itself are ignored, so a drag
			// started on the track does nothing.
			if (!_pointerDown || _scrollHandler.gameObject != eventData.pointerPressRaycast.gameObject)
				return ;

			if (_minScrollValue >= _maxScrollValue)
				return ;

			// The pointer delta since the last drag event is added to the handle's anchored x;
			// because _pointerDownPos is updated below, each event applies only the new movement.
			Vector3 tempPos = new Vector3 (
				_scrollHandler.anchoredPosition.x + eventData.position.x - _pointerDownPos.x,
				_scrollHandler.anchoredPosition.y, 0);

			// Keeps the handle centre between half its width and track width minus half its width;
			// with a 200-wide track and a 40-wide handle that is 20 to 180.
			tempPos.x = Mathf.Clamp (tempPos.x,
				_scrollHandler.rect.width*0.5f,
				_background.rect.width - _scrollHandler.rect.width * 0.5f);
			_scrollHandler.anchoredPosition = tempPos;

			_pointerDownPos = eventData.position;

			// Inverse of the mapping in SetScrollValue: with the same sizes and range 0–100, an
			// anchored x of 60 gives (60 − 20) / 160 × 100 = 25. The value is written directly,
			// bypassing SetScrollValue's clamp, and the observer is called here instead.
			_scrollValue = (_maxScrollValue - _minScrollValue) *
			((_scrollHandler.anchoredPosition.x - _scrollHandler.rect.width * 0.5f)/(_background.rect.width - _scrollHandler.rect.width));
			_scrollValue += _minScrollValue;
			if (null != ScrollValueChangedObserver)
				ScrollValueChangedObserver (_scrollValue);
		}


		/// <summary>
		/// Called with the new value after each successful SetScrollValue and each drag step,
		/// including calls that leave the value unchanged, such as a bound being re-set.
		/// </summary>
		public Action<float> ScrollValueChangedObserver;
		void IEndDragHandler.OnEndDrag(PointerEventData eventData)
		{
			_pointerDown = false;
		}

		private const float LONG_PRESS_DURATION_THRESHOLD = 1.0f;   // 长按持续时间阈值
		[SerializeField]
		private float _minScrollValue = 0;  // 滚动值下限
		[SerializeField]
		private float _maxScrollValue = 100;    // 滚动值上限
		[SerializeField]
		private float _scrollValue = 0; // 实时滚动值
		[SerializeField]
		private float _pageSize = 10;   // 滚动框快捷滚动幅度
		[SerializeField]
		private float _lineSize = 1;    // 左右按钮点击滚动幅度
		private float _mouseWheelSize;  // 鼠标滚轮滚动幅度
		private RectTransform _scrollHandler;   // 滚动框
		/// <summary>
		/// True between OnBeginDrag and OnEndDrag; OnDrag moves the handle only while it is set.
		/// </summary>
		private bool _pointerDown = false;
		/// <summary>
		/// Pointer screen position from the previous drag event, used as the origin of the next
		/// delta.
		/// </summary>
		private Vector2 _pointerDownPos;
		private Common.Common.ObjectStatus _bgObjectStatus = null;    // 背景框对象状态
		private Common.Common.ObjectStatus _leftBtnObjectStatus = null;   // 左侧按钮对象状态
		private Common.Common.ObjectStatus _rightBtnObjectStatus = null;  // 右侧按钮对象状态
		private RectTransform _background;  // 背景框
		private RectTransform _leftButton;  // 左侧按钮
		private RectTransform _rightButton; // 右侧按钮
		private bool _scrollHandlerSelect = false;   // 滚动框是否当前选中
		private bool _backgroundSelect = false;   // 背景框是否当前选中
		private bool _leftButtonSelect = false;  // 左侧按钮是否当前选中
		private bool _rightButtonSelect = false; // 右侧按钮是否当前选中
		private bool _backgroundPointerDown = false; // 背景是否被按住
		private bool _leftButtonPointerDown = false;  // 左侧按钮是否被按住
		private bool _rightButtonPointerDown = false; // 右侧按钮是否被按住
		/// <summary>
		/// Shared by the track and both buttons; whichever was pressed most recently sets it, and
		/// Update measures the hold time from it.
		/// </summary>
		private float _pointerDownTime = 0;  // 按钮按下时间
		/// <summary>
		/// Single guard for all three long-press coroutines, so only one can run until a pointer-up
		/// or exit on any part clears it.
		/// </summary>
		private bool _longPressCoroutineStarted = false;  // 长按协程是否开始

		private void Start()
		{
			_background = this.transform.Find ("Background") as RectTransform;
			if (null != _background) {
				_bgObjectStatus = _background.GetComponent<Common.Common.ObjectStatus> ();
				_bgObjectStatus.OnPointerDwon.AddListener (BackgroundPointerDown);
				// Registered after BackgroundPointerDown, so a press on the track starts the hold
				// timer and also moves the value by one page at once.
				_bgObjectStatus.OnPointerDwon.AddListener (ScrollAPage);
				_bgObjectStatus.OnPointerUp.AddListener (BackgroundPointerUp);
				_bgObjectStatus.OnPointerExit.AddListener (BackgroundPointerExit);
				_bgObjectStatus.OnSelect.AddListener (BackgroundSelect);
				_bgObjectStatus.OnDeselect.AddListener (BackgroundDeselect);
			}

			_scrollHandler = this.transform.Find ( "Background/ScrollHandler") as RectTransform;
			if (null != _scrollHandler) {
				Common.Common.ObjectStatus objectStatus = _scrollHandler.GetComponent<Common.Common.ObjectStatus> ();
				objectStatus.OnSelect.AddListener (ScrollHandlerSelect);
				objectStatus.OnDeselect.AddListener (ScrollHandlerDeselect);
			}

			_leftButton = this.transform.Find ("LeftButton") as RectTransform;
			if (null != _leftButton) {
				// A normal click moves one line through onClick; the ObjectStatus events below
				// only feed the long-press logic.
				_leftButton.GetComponent<Button> ().onClick.AddListener (ScrollLeftALine);
				_leftBtnObjectStatus = _leftButton.GetComponent<Common.Common.ObjectStatus> ();
				_leftBtnObjectStatus.OnPointerDwon.AddListener (LeftButtonPointerDown);
				_leftBtnObjectStatus.OnPointerUp.AddListener (LeftButtonPointerUp);
				_leftBtnObjectStatus.OnPointerExit.AddListener (LeftButtonPointerExit);
				_leftBtnObjectStatus.OnSelect.AddListener (LeftButtonSelect);
				_leftBtnObjectStatus.OnDeselect.AddListener (LeftButtonDeselect);
			}

			_rightButton = this.transform.Find ("RightButton") as RectTransform;
			if (null != _rightButton) {
				_rightButton.GetComponent<Button> ().onClick.AddListener (ScrollRightALine);
				_rightBtnObjectStatus = _rightButton.GetComponent<Common.Common.ObjectStatus> ();
				_rightBtnObjectStatus.OnPointerDwon.AddListener (RightButtonPointerDown);
				_rightBtnObjectStatus.OnPointerUp.AddListener (RightButtonPointerUp);
				_rightBtnObjectStatus.OnPointerExit.AddListener (RightButtonPointerExit);
				_rightBtnObjectStatus.OnSelect.AddListener (RightButtonSelect);
				_rightBtnObjectStatus.OnDeselect.AddListener (RightButtonDeselect);
			}

			// 页面滚动幅度=滚动上下限差的十分之一
			float valueDiff = _maxScrollValue - _minScrollValue;
			// Replaces whatever page and line sizes were serialized: a range of 0–100 gives a page
			// of 10, a line of 1 and a wheel step of 2.5.
			_pageSize = valueDiff / 10;
			// 按钮点击滚动幅度＝滚动上下限差的百分之一
			_lineSize = valueDiff / 100;
			// 鼠标滚轮滚动幅度=_pageSize*0.25
			_mouseWheelSize = _pageSize * 0.25f;
			// 滚动值初始化
			SetScrollValue (_scrollValue);
		}

		private void Update()
		{
			// 背景按下持续时间达阈值，且长按事件流程未开始
			if (_backgroundPointerDown && (
				Time.time - _pointerDownTime) >= LONG_PRESS_DURATION_THRESHOLD) {
				// Long presses are checked here each frame because the pointer events only record
				// press state; after one second without release the coroutine takes over the
				// repeating.
				if (!_longPressCoroutineStarted) {
					_longPressCoroutineStarted = true;
					StartCoroutine (LongPressScrollAPage (_bgObjectStatus.PointerEventData));
				}
			}

			// 左侧按钮按下持续时间达阈值
			if (_leftButtonPointerDown && (
				Time.time - _pointerDownTime) >= LONG_PRESS_DURATION_THRESHOLD) {
				if (!_longPressCoroutineStarted) {
					_longPressCoroutineStarted = true;
					StartCoroutine (LongPressScrollLeftALine (_leftBtnObjectStatus.PointerEventData));
				}
			}

			// 右侧按钮按下持续时间达阈值
			if (_rightButtonPointerDown && (
				Time.time - _pointerDownTime) >= LONG_PRESS_DURATION_THRESHOLD) {
				if (!_longPressCoroutineStarted) {
					_longPressCoroutineStarted = true;
					StartCoroutine (LongPressScrollRightALine (_rightBtnObjectStatus.PointerEventData));
				}
			}

			// 有部件被选中时检测滚轮滚动事件
			if (!_backgroundSelect && 
				!_scrollHandlerSelect && 
				!_leftButtonSelect && 
				!_rightButtonSelect)
				return;

			// A positive wheel axis lowers the value, which moves the handle left, and a negative
			// axis raises it.
			if (Input.GetAxisRaw ("Mouse ScrollWheel") > 0) {
				// 向后（上）滚动
				SetScrollValue (_scrollValue - _mouseWheelSize);
			} else if (Input.GetAxisRaw ("Mouse ScrollWheel") < 0) {
				// 向前（下）滚动
				SetScrollValue (_scrollValue + _mouseWheelSize);
			}
		}

		private void OnDestroy()
		{
			Common.Common.ObjectStatus objectStatus = null;
			// BackGround组件
			if (null != _background) {
				// RemoveAllListeners also removes any listeners other code added to these events,
				// not only the ones Start registered.
				Button bgButton = _background.GetComponent<Button> ();
				if (null != bgButton)
					bgButton.onClick.RemoveAllListeners ();

				objectStatus = _background.GetComponent<Common.Common.ObjectStatus> ();
				objectStatus.OnPointerDwon.RemoveAllListeners ();
				objectStatus.OnPointerUp.RemoveAllListeners ();
				objectStatus.OnPointerExit.RemoveAllListeners ();
				objectStatus.OnSelect.RemoveAllListeners ();
				objectStatus.OnDeselect.RemoveAllListeners ();
			}
			// ScrollHandler组件
			if (null != _scrollHandler) {
				objectStatus = _scrollHandler.GetComponent<Common.Common.ObjectStatus> ();
				objectStatus.OnSelect.RemoveAllListeners ();
				objectStatus.OnDeselect.RemoveAllListeners ();
			}

			// LeftButton组件
			if (null != _leftButton) {
				_leftButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				objectStatus = _leftButton.GetComponent<Common.Common.ObjectStatus> ();
				objectStatus.OnPointerDwon.RemoveAllListeners ();
				objectStatus.OnPointerUp.RemoveAllListeners ();
				objectStatus.OnPointerExit.RemoveAllListeners ();
				objectStatus.OnSelect.RemoveAllListeners ();
				objectStatus.OnDeselect.RemoveAllListeners ();
			}

			// RightButton组件
			if (null != _rightButton) {
				_rightButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				objectStatus = _rightButton.GetComponent<Common.Common.ObjectStatus> ();
				objectStatus.OnPointerDwon.RemoveAllListeners ();
				objectStatus.OnPointerUp.RemoveAllListeners ();
				objectStatus.OnPointerExit.RemoveAllListeners ();
				objectStatus.OnSelect.RemoveAllListeners ();
				objectStatus.OnDeselect.RemoveAllListeners ();
			}
		}


		/// <summary>
		/// Returns 1 if minValue is not below maxValue, 2 if minValue is negative or maxValue is
		/// not positive, and 0 on success.
		/// </summary>
		public int SetScrollRange(float minValue,float maxValue)
		{
			if (minValue >= maxValue)
				return 1;

			if (minValue < 0 || maxValue <= 0)
				return 2;

			// Keeps the handle at the same relative position: value 25 in 0–100 is fraction 0.25,
			// which becomes 50 in a new range of 0–200; an empty old range yields fraction 0, so
			// the value becomes the new minimum.
			float fScrollValue = (_maxScrollValue != _minScrollValue) ?
				(_scrollValue - _minScrollValue) / (_maxScrollValue - _minScrollValue) : 0;

			_minScrollValue = minValue;
			_maxScrollValue = maxValue;

			SetScrollValue (_minScrollValue + (_maxScrollValue - _minScrollValue) * fScrollValue);

			return 0;
		}

		private int SetScrollValue(float scrollValue)
		{
			// Returns 4 while the track or handle is missing; a value set before Start finds them
			// is kept, and Start applies it.
			_scrollValue = scrollValue;
			if (null == _background || null == _scrollHandler)
				return 4;

			// Clamping happens before the empty-range check, so the stored value is adjusted even
			// when the handle is not moved.
			if(_scrollValue < _minScrollValue)
				_scrollValue = _minScrollValue;
			else if(_scrollValue > _maxScrollValue)
				_scrollValue = _maxScrollValue;

			if (_minScrollValue >= _maxScrollValue)
				return 2;

			// Maps the value linearly onto the handle centre: track 200, handle 40, range 0–100
			// and value 25 give 20 + 160 × 0.25 = 60.
			float length = _scrollHandler.rect.width * 0.5f +
				(_background.rect.width - _scrollHandler.rect.width) *
				((_scrollValue - _minScrollValue)/(_maxScrollValue - _minScrollValue));
			_scrollHandler.anchoredPosition = new Vector3 (length, _scrollHandler.anchoredPosition.y, 0);

			if (null != ScrollValueChangedObserver)
				ScrollValueChangedObserver (_scrollValue);

			return 0;
		}

		public int SetPageSize(float pageSize)
		{
			if (pageSize < 0)
				return 1;
			_pageSize = pageSize;
			// Keeps the wheel step at a quarter of a page, as Start sets it.
			_mouseWheelSize = _pageSize * 0.25f;
			return 0;
		}

		public int SetLineSize(float lineSize)
		{
			if (lineSize < 0)
				return 1;
			_lineSize = lineSize;
			return 0;
		}

		// 滚动条快捷滚动
		private void ScrollAPage(PointerEventData eventData)
		{
			if (null == _scrollHandler)
				return;
			
			if (_minScrollValue >= _maxScrollValue)
				return;
			
			// The direction comes from comparing the current mouse position with the handle's
			// screen position: a pointer left of the handle steps down by a page, otherwise up.
			Vector3 screenPos = RectTransformUtility.WorldToScreenPoint (eventData.enterEventCamera, _scrollHandler.position);
			Vector3 pointerDownPos = Input.mousePosition;
			float newScrollValue = 0;
			if (pointerDownPos.x < screenPos.x)
				newScrollValue = _scrollValue - _pageSize;
			else
				newScrollValue = _scrollValue + _pageSize;
			SetScrollValue (newScrollValue);
		}

		// 滚动条载轴向左增长
		private void ScrollLeftALine()
		{
			if (_minScrollValue >= _maxScrollValue)
				return;

			float scrollValue = _scrollValue - _lineSize;
			SetScrollValue (scrollValue);
		}

		// 滚动条载轴向右增长
		private void ScrollRightALine()
		{
			if (_minScrollValue >= _maxScrollValue)
				return;

			float scrollValue = _scrollValue + _lineSize;
			SetScrollValue (scrollValue);
		}

		private void BackgroundSelect()
		{
			_backgroundSelect = true;
		}

		private void BackgroundDeselect()
		{
			_backgroundSelect = false;
		}

		private void BackgroundPointerDown(PointerEventData eventData)
		{
			// Only the first down event starts the timer, so a repeated down while still held does
			// not restart the hold.
			if (!_backgroundPointerDown) {
				_pointerDownTime = Time.time;
			}
			_backgroundPointerDown = true;
		}

		private void BackgroundPointerUp()
		{
			// Clearing the shared flag lets a later long press on any part start a coroutine
			// again.
			_backgroundPointerDown = false;
			_longPressCoroutineStarted = false;
		}

		private void BackgroundPointerExit()
		{
			_backgroundPointerDown = false;
			_longPressCoroutineStarted = false;
		}

		private void ScrollHandlerSelect()
		{
			_scrollHandlerSelect = true;
		}

		private void ScrollHandlerDeselect()
		{
			_scrollHandlerSelect = false;
		}

		private void LeftButtonSelect()
		{
			_leftButtonSelect = true;
		}

		private void LeftButtonDeselect()
		{
			_leftButtonSelect = false;
		}

		private void LeftButtonPointerDown(PointerEventData eventData)
		{
			if (!_leftButtonPointerDown) {
				_pointerDownTime = Time.time;
			}
			_leftButtonPointerDown = true;
		}

		private void LeftButtonPointerUp()
		{
			_leftButtonPointerDown = false;
			_longPressCoroutineStarted = false;
		}

		private void LeftButtonPointerExit()
		{
			_leftButtonPointerDown = false;
			_longPressCoroutineStarted = false;
		}

		private void RightButtonSelect()
		{
			_rightButtonSelect = true;
		}

		private void RightButtonDeselect()
		{
			_rightButtonSelect = false;
		}

		private void RightButtonPointerDown(PointerEventData eventData)
		{
			if (!_rightButtonPointerDown) {
				_pointerDownTime = Time.time;
			}
			_rightButtonPointerDown = true;
		}

		private void RightButtonPointerUp()
		{
			_rightButtonPointerDown = false;
			_longPressCoroutineStarted = false;
		}

		private void RightButtonPointerExit()
		{
			_rightButtonPointerDown = false;
			_longPressCoroutineStarted = false;
		}


		//长按背景持续快捷滚动
		private IEnumerator LongPressScrollAPage(PointerEventData eventData)
		{
			// The mouse position is read when the coroutine starts, about one second after the
			// press, and the direction is fixed from it for the whole hold.
			Vector3 screenPos = RectTransformUtility.WorldToScreenPoint (eventData.enterEventCamera, _scrollHandler.position);
			Vector3 pointerDownPos = Input.mousePosition;
			WaitForSeconds waitInterval = new WaitForSeconds (0.125f);
			if (pointerDownPos.x < screenPos.x) {
				// Steps a page every 0.125 s until the handle's screen x reaches the captured
				// pointer x or the track is released; the release check runs after each wait,
				// before the next step.
				while (screenPos.x > pointerDownPos.x) {
					if (!_backgroundPointerDown)
						yield break;
					ScrollAPage (eventData);
					yield return waitInterval;
					screenPos = RectTransformUtility.WorldToScreenPoint (eventData.enterEventCamera, _scrollHandler.position);
				}
			} else {
				while (screenPos.x < pointerDownPos.x) {
					if (!_backgroundPointerDown)
						yield break;
					ScrollAPage (eventData);
					yield return waitInterval;
					screenPos = RectTransformUtility.WorldToScreenPoint (eventData.enterEventCamera, _scrollHandler.position);
				}
			}
		}

		// 长按左侧按钮持续载轴向左滚动
		private IEnumerator LongPressScrollLeftALine(PointerEventData eventData)
		{
			// The loop runs while the handle stays right of the pointer position captured now and
			// ends early once the left button is released or left.
			Vector3 screenPos = RectTransformUtility.WorldToScreenPoint (eventData.enterEventCamera, _scrollHandler.position);
			Vector3 pointerDownPos = Input.mousePosition;
			WaitForSeconds waitInterval = new WaitForSeconds (0.125f);
			while (screenPos.x > pointerDownPos.x) {
				if (!_leftButtonPointerDown)
					yield break;
				ScrollLeftALine ();
				yield return waitInterval;
				screenPos = RectTransformUtility.WorldToScreenPoint (
					eventData.enterEventCamera, _scrollHandler.position);
			}
		}

		// 长按右侧按钮持续载轴向右滚动
		private IEnumerator LongPressScrollRightALine(PointerEventData eventData)
		{
			Vector3 screenPos = RectTransformUtility.WorldToScreenPoint (eventData.enterEventCamera, _scrollHandler.position);
			Vector3 pointerDownPos = Input.mousePosition;
			WaitForSeconds waitInterval = new WaitForSeconds (0.125f);
			// Mirror of the left-button loop: steps right every 0.125 s while the handle stays
			// left of the captured pointer x and the right button is still held.
			while (screenPos.x < pointerDownPos.x) {
				if (!_rightButtonPointerDown)
					yield break;
				ScrollRightALine ();
				yield return waitInterval;
				screenPos = RectTransformUtility.WorldToScreenPoint (
					eventData.enterEventCamera, _scrollHandler.position);
			}
		}
	}
}
