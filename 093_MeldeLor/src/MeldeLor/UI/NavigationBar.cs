/*
 * A back bar that, on Awake, clones a target window under a canvas and keeps the clone hidden.
 * Pressing its back button handles the current window as set by the WindowStausWhenBack value,
 * shows the clone at the bar's position, and raises OnBackClick. The same clone is reused on every
 * press.
 */
using System;
using MeldeLor.UI.Extension;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    [Serializable]
    public class NavigationBarEvent : UnityEvent
    {
        
    }
    public class NavigationBar : UIBehaviour
    {
        [SerializeField] private GameObject _currentWindow;
        [SerializeField] private GameObject _targetWindow;
        [SerializeField] private WindowStausWhenBack _stausWhenBack = WindowStausWhenBack.None;
        [SerializeField] private NavigationBarEvent _onBackClick=new NavigationBarEvent();
        private Button _btnBack;
        private GameObject _targetWindowObj;

        #region 获取值

        public GameObject CurrentWindow
        {
            get => _currentWindow;
            set => _currentWindow = value;
        }

        public GameObject TargetWindow
        {
            get => _targetWindow;
            set => _targetWindow = value;
        }

        public NavigationBarEvent OnBackClick
        {
            get => _onBackClick;
            set => _onBackClick = value;
        }

        public WindowStausWhenBack StausWhenBack
        {
            get => _stausWhenBack;
            set => _stausWhenBack = value;
        }
        #endregion
        
        protected override void Awake()
        {
            base.Awake();
            // The back button is the first active Button on this object or its children; if there
            // is none, no listener is added, but the target window is still cloned.
            _btnBack = transform.GetComponentInChildren<Button>();
            _btnBack?.onClick.AddListener(OnBackBtnClick);
            InstantiateTargetWindow();
        }
        

        //实例化目标窗口
        private void InstantiateTargetWindow()
        {
            if (_targetWindow == null)
            {
                throw  new NotSupportedException("目标窗口不可为空");
            }
            var canvasFinder = new CanvasFinder();
            var trans = canvasFinder.FindCanvas(gameObject);
            _targetWindowObj = Instantiate(_targetWindow);
            _targetWindowObj.transform.SetParent(trans);
            //实例化后对生成的目标窗口设置隐藏
            _targetWindowObj.SetActive(false);
            //同时也要对预制的目标窗口设置隐藏
             _targetWindow.SetActive(false); 
        }


        private void OnBackBtnClick()
        {
            //设置返回时当前窗口的状态
            SetCurrentWindowStausWhenBack();
            // Order matters: the current window is handled first, then the clone is shown, and
            // only then do OnBackClick listeners run, so they see the new window active. Destroy
            // waits until the end of the frame, so a destroyed current window still exists until
            // then.
            SetTargetWindowStausWhenBack();
            OnBackClick?.Invoke();
        }

        private void SetCurrentWindowStausWhenBack()
        {
            switch (_stausWhenBack)
            {
                case WindowStausWhenBack.None:
                    break;
                case WindowStausWhenBack.Destory:
                    if (_currentWindow != null)
                    {
                        Destroy(_currentWindow);
                    }
                    break;
                case WindowStausWhenBack.Hide:
                    _currentWindow?.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void SetTargetWindowStausWhenBack()
        {
            if (_targetWindowObj != null)
            {
                //将隐藏的目标窗口重新设置为显示状态
                _targetWindowObj?.SetActive(true);
                // Moves the clone's pivot to this bar's world position each time it is shown.
                _targetWindowObj.transform.position = transform.position;
            }
        }
    }
}
