/*
 * Shows and auto-hides the title bar during playback. The constructor opens the bar hidden and
 * routes its close button to the given action. StartControl hooks swipe and tap gestures and a
 * per-frame countdown, and ReleaseControl undoes both and closes the window. A tap toggles the
 * bar, but it only appears once IsEnterPlay is true. It hides after three seconds in which the
 * pointer is not over UI and no swipe is in progress.
 */
using System;
using NDPluginsKit.UISystem;
using PlayerShellCommon.EasyTouchBundle;
using obtaro;
using Player.UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PlayerShellPlugin.Scripts.Widget.TitleBar
{
    public class TitleBarControl
    {
        private readonly TitleBar _titleBar;

        private bool _isDrag;

        private bool _isShowBar;

        /// <summary>
        /// Seconds left before auto-hide; reset to 3 by every show, hide, UI hover or drag frame.
        /// </summary>
        private float _hideTime;

        private IDisposable _updateSubscription;

        /// <summary>
        /// StartControl resets this to false, so it must be set after StartControl for ShowTitleBar
        /// to show anything.
        /// </summary>
        public bool IsEnterPlay { get; set; }

        public TitleBarControl(Action closeAction)
        {
            _titleBar = FrameworkUIManager.GetInstance().OpenWnd<TitleBar>(false) as TitleBar;

            if (_titleBar != null)
            {
                _titleBar.CloseAction += closeAction;
                _titleBar.Show(false);
            }
        }

        public void StartControl()
        {
            IsEnterPlay = false;
            EasyTouch.On_Swipe += OnSwipe;
            EasyTouch.On_SwipeEnd += OnSwipeEnd;
            EasyTouch.On_SimpleTap += OnSimpleTap;

            // The per-frame check is disposed by ReleaseControl and replaced on each StartControl.
            _updateSubscription?.Dispose();
            _updateSubscription = Observable.EveryUpdate().Subscribe(_ =>
            {
                // At 60 frames per second the countdown lasts about 180 idle frames; any frame
                // over UI or during a swipe starts it again.
                if(IsClickOnUI() ||_isDrag)
                {
                    _hideTime = 3f;
                }
                else
                {
                    if (_isShowBar)
                    {
                        _hideTime -= Time.deltaTime;
                        if (_hideTime <= 0)
                        {
                            _hideTime = 3f;
                            _titleBar?.Show(false);
                            _isShowBar = false;
                        }
                    }
                }
            });
        }
        public void ReleaseControl()
        {
            EasyTouch.On_Swipe -= OnSwipe;
            EasyTouch.On_SwipeEnd -= OnSwipeEnd;
            EasyTouch.On_SimpleTap -= OnSimpleTap;
            _updateSubscription?.Dispose();
            _updateSubscription = null;
            FrameworkUIManager.GetInstance().CloseWnd<TitleBar>();
        }


        // 手势拖动，判断拖动事件
        private void OnSwipe(Gesture gesture)
        {
            _isDrag = true;
        }

        private void OnSwipeEnd(Gesture gesture)
        {
            _isDrag = false;
        }

        private void OnSimpleTap(Gesture gesture)
        {
            // While IsEnterPlay is false a tap leaves the bar hidden, because ShowTitleBar only
            // resets the timer.
            if (_isShowBar)
            {
                HideTitleBar();
            }
            else
            {
                ShowTitleBar();
            }
        }

        // 是否点击到UI
        private bool IsClickOnUI()
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return true;
            }
            return false;
        }

        // 显示头部
        public void ShowTitleBar()
        {
            _hideTime = 3f;
            if (IsEnterPlay)
            {
                _titleBar?.Show(true);
                _isShowBar = true;
            }
        }

        // 隐藏头部
        public void HideTitleBar()
        {
            _hideTime = 3f;
            _titleBar?.Show(false);
            _isShowBar = false;
        }

        public void SetTitle(string title)
        {
            _titleBar?.SetTitle(title);
        }

    }
}
