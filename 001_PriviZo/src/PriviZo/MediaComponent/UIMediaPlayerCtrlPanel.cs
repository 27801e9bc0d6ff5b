/*
 * Drives a video control bar: play and pause buttons, elapsed and total time labels, a progress
 * slider, a volume slider and full-screen/window buttons, all looked up by child path in Awake, so
 * the hierarchy must match those paths before any other call. Callers push player state, time and
 * progress in, and register callbacks for clicks and slider changes. Each user action goes through
 * SetAlive, which stamps the time that Update compares with SecondsHide to hide the bar
 * automatically. Programmatic progress updates are flagged so they neither fire the progress
 * callback nor refresh that stamp. StalkTo hands the bar to a UIStalkers component so it follows
 * another rect with a minimum size.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace PriviZo.MediaComponent
{
    public class UIMediaPlayerCtrlPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public delegate void OnPointerEventVideo(PointerEventData eventData);
        public delegate void VideoVolumeEvent(float value);
        
        public event VideoVolumeEvent onChangeVolumeStart;
        public event VideoVolumeEvent onChangeVolumeEnd;
        
        Button btnPlay, btnPause;
        Text txtTiming, txtTotalTime;
        Slider sliderProgress;
        Slider sliderVolumn;
        Button btnFullScreen, btnWindowPlay;
        private float _curTime = 0;
        private bool _enable = true;

        /// <summary>
        /// Minimum width and height the bar keeps when OnSizeLimit adjusts its size while it
        /// follows a rect.
        /// </summary>
        Vector2 _limitSize = new Vector2(300, 70);

        public bool AlwaysVisible = false;

        /// <summary>
        /// True during a programmatic SetProgress call, so SetAlive does not restart the hide
        /// countdown for updates the user did not make.
        /// </summary>
        bool _aliveLock = false;

        /// <summary>
        /// Seconds of inactivity before Update hides the bar; any value below 1, including the
        /// default 0, turns auto-hide off.
        /// </summary>
        float _secondsHide = 0f;
        public float SecondsHide
        {
            get { return _secondsHide; }
            set { _secondsHide = value; }
        }

        /// <summary>
        /// Each lookup calls GetComponent directly on the Find result, so a missing child throws
        /// here.
        /// </summary>
        void Awake()
        {
            btnPlay = transform.Find("Left/BtnPlay").GetComponent<Button>();
            btnPause = transform.Find("Left/BtnPause").GetComponent<Button>();
            
            txtTiming = transform.Find("Middle/ProgressText/CurTime").GetComponent<Text>();
            txtTotalTime = transform.Find("Middle/ProgressText/TotalTime").GetComponent<Text>();
            sliderProgress = transform.Find("Middle/Progress").GetComponent<Slider>();
            sliderVolumn = transform.Find("Right/SliderVolumn").GetComponent<Slider>();
            btnFullScreen = transform.Find("Right/BtnFullScreen").GetComponent<Button>();
            btnWindowPlay = transform.Find("Right/BtnWindowPlay").GetComponent<Button>();
            
        }

        void Update()
        {
            // A _curTime of 0 means SetAlive has not run yet, so nothing hides before the first
            // show or interaction.
            if (_curTime == 0 || !_enable || _secondsHide < 1)
            {
                return;
            }

            // Example: with SecondsHide 3 and the last activity at 10.0 s, the bar hides on the
            // first frame at or after 13.0 s.
            if(gameObject.activeSelf && (Time.time - _curTime >= _secondsHide))
            {
                SetVisible(false);
            }
        }

        /// <summary>
        /// Paused or ended shows only the play button and playing shows only the pause button; any
        /// other state hides both.
        /// </summary>
        public void SetState(PlayerState ps)
        {
            if (btnPlay != null)
            {
                //停止和暂停时展示综合按钮
                btnPlay.gameObject.SetActive((ps == PlayerState.psPause || ps == PlayerState.psEnd));
            }

            if (btnPause != null)
            {
                //暂停时不展示综合按钮；播放时展示综合按钮
                btnPause.gameObject.SetActive((ps == PlayerState.psPlaying));
            }
        }

        /// <summary>
        /// Stores the flag that gates both auto-hide and SetVisible(true). With controlpanel false,
        /// the bar's active state is left as it is; enabling with controlpanel true also restarts
        /// the hide countdown.
        /// </summary>
        public void SetEnable(bool enable, bool controlpanel = true)
        {
            _enable = enable;
            if (controlpanel)
            {
                this.gameObject.SetActive(enable);
                if (enable)
                {
                    SetAlive();
                }
            }
        }

        public void SetCtlPanelTag(string tag)
        {
            AppUtility.SetGameObjectAllChildTag(this.transform, tag);
        }

        public void SetCtlPanelLayer(int layer)
        {
            AppUtility.SetGameObjectAllChildLayer(this.transform, layer);
        }

        /// <summary>
        /// Showing is ignored while the panel is disabled, whereas hiding always applies.
        /// </summary>
        public void SetVisible(bool visible)
        {
            if (visible)
            {
                if(_enable)
                {
                    gameObject.SetActive(visible);
                    SetAlive();
                }
            }
            else
            {
                gameObject.SetActive(visible);
            }
        }


        /// <summary>
        /// 重置操作时间
        /// </summary>
        private void SetAlive()
        {
            if(!_aliveLock)
            {
                _curTime = Time.time;
            }
        }
        /// <summary>
        /// When byUser is false the call comes from playback, so the lock leaves the hide timer
        /// untouched. _progressUpdating also makes OnProgressValChanged, which the slider raises
        /// when its value changes, return before SetAlive or the progress callback runs.
        /// CurProgressVal keeps val even if the slider clamps it to its own range.
        /// </summary>
        public void SetProgress(float val, bool byUser = false)
        {
            _aliveLock = !byUser;

            try
            {
                CurProgressVal = val;
                _progressUpdating = true;
                sliderProgress.value = val;
                
                _progressUpdating = false;
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }

            // This is also reached after a logged exception, so the lock never stays set past this
            // call.
            if (_aliveLock)
                _aliveLock = false;
            
        }

        public float GetProgress()
        {
            return sliderProgress.value;
        }

        public void SetProgressDisable()
        {
            sliderProgress.interactable = false;
        }

        public float GetVol()
        {
            return sliderVolumn.value;
        }


        /// <summary>
        /// Volume before the last SetVol change, starting at 5. Only one step is kept: after two
        /// SetVol calls with different values, RecoverVol returns to the value between them.
        /// </summary>
        float _preVolValue = 5;
        /// <summary>
        /// 设置音量不触发Event
        /// </summary>
        /// <param name="val"></param>
        public void SetVol(float val)
        {
            if (sliderVolumn.value != val)
            {
                _preVolValue = sliderVolumn.value;
                sliderVolumn.value = val;
            }         
        }

        public void RecoverVol()
        {
            sliderVolumn.value = _preVolValue;
        }

        /// <summary>
        /// val is in milliseconds and is truncated to whole seconds; 125500 gives 125, shown as
        /// "02:05".
        /// </summary>
        public void SetTimer(float val)
        {
            if (txtTiming != null)
            {
                txtTiming.text = ParseVideoTime((int)(val / 1000));
            }
        }

        /// <summary>
        /// Also keeps the total, in milliseconds, in _totalTime.
        /// </summary>
        public void SetTotalTime(float val)
        {
            _totalTime = val;
            if (txtTotalTime != null)
            {
                txtTotalTime.text = ParseVideoTime((int)(val / 1000));
            }
        }

        /// <summary>
        /// Formats whole seconds as mm:ss below an hour and hh:mm:ss from an hour up. For example,
        /// 45 gives "00:45", and 3725 gives hour 1, minute 2, second 5, so "01:02:05". Hours do not
        /// wrap, so 360000 prints "100:00:00".
        /// </summary>
        public string ParseVideoTime(int time)
        {
            if (time.Equals(0))
            {
                return "00:00";
            }

            int second = time % 60;
            if (time < 60)
            {
                return "00:" + second.ToString("00");
            }

            int minute = (time / 60) % 60;
            if (time < 3600)
            {
                return minute.ToString("00") + ":" + second.ToString("00");
            }

            int hour = time / 3600;
            return hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");
        }

        /// <summary>
        /// Does nothing without a UIStalkers on the same object. A null rtf still clears the
        /// tracked target, but the stalker rect and size callback are set only for a non-null rect.
        /// </summary>
        public void StalkTo(RectTransform rtf)
        {
            UIStalkers stalkers = GetComponent<UIStalkers>();
            if(stalkers != null)
            {
                stalkers.tracked = rtf;
                if (rtf)
                {
                    stalkers.stalkerRect = GetComponent<RectTransform>();
                    stalkers.OnSetStalkerRectSizeDelta = OnSizeLimit;
                }

            }
        }
        /// <summary>
        /// Raises each dimension to at least _limitSize; a requested (200, 100) becomes (300, 100).
        /// </summary>
        public  Vector2 OnSizeLimit(Vector2 sizeDelta)
        {
            Vector2 retSize = Vector2.zero;
            retSize.x = Mathf.Max(_limitSize.x, sizeDelta.x);
            retSize.y = Mathf.Max(_limitSize.y, sizeDelta.y);
            return retSize;
        }

        /// <summary>
        /// Full screen shows the button that returns to window play and windowed shows the
        /// full-screen button, so exactly one of the two is visible after this call.
        /// </summary>
        public void SetScreenMode(bool fullscreen)
        {
            if (fullscreen)
            {
                btnWindowPlay.gameObject.SetActive(true);               
                btnFullScreen.gameObject.SetActive(false);
            }
            else
            {
                btnWindowPlay.gameObject.SetActive(false);                
                btnFullScreen.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Disabling also hides the button, but a later SetScreenMode(false) makes it visible again
        /// while leaving it non-interactable.
        /// </summary>
        public void SetCanFullScreen(bool canfullscreen)
        {
            btnFullScreen.interactable = canfullscreen;
            btnFullScreen.gameObject.SetActive(canfullscreen);
        }


        /// <summary>
        /// Each call adds another listener, and the wrapper restarts the hide countdown before
        /// running the caller's action; the three methods below work the same way.
        /// </summary>
        public void AddBtnPlayClickedEvent(UnityAction e)
        {
            btnPlay.onClick.AddListener(delegate
            {
                SetAlive();
                e();

            }
            );
        }

        public void AddBtnPauseClickedEvent(UnityAction e)
        {
            btnPause.onClick.AddListener(delegate
            {
                SetAlive();
                e();
            }
            );
        }

        public void AddBtnFullScreenClickedEvent(UnityAction e)
        {

            btnFullScreen.onClick.AddListener(delegate
            {
                SetAlive();
                e();
            }
            );
        }

        public void AddBtnWindowPlayClickedEvent(UnityAction e)
        {
            btnWindowPlay.onClick.AddListener(delegate
            {
                SetAlive();
                e();
            }
            );
        }

        public delegate void ProgressChangedEvent(float val, bool MouseDown);
        /// <summary>
        /// Only one progress callback is kept, so a later call replaces the earlier one. Pointer
        /// down and up on the slider toggle _dragingProgress, which the callback receives as its
        /// second argument to tell whether the pointer is held on the slider.
        /// </summary>
        public void AddSliderProgressValChangedEvent(ProgressChangedEvent e)
        {
            sliderProgress.onValueChanged.AddListener(OnProgressValChanged);
            OnProgressChanged = e;
            UIEventListen.Get(sliderProgress.gameObject).onDown = OnProgressChangeStart;
            UIEventListen.Get(sliderProgress.gameObject).onUp = OnProgressChangeEnd;
        }

        UnityAction<float> onChangeVolume;
        /// <summary>
        /// Only the latest callback is kept. Pointer down and up on the slider raise
        /// onChangeVolumeStart and onChangeVolumeEnd with the slider's value at that moment.
        /// </summary>
        public void AddSliderVolumnValChangedEvent(UnityAction<float> e)
        {
            sliderVolumn.onValueChanged.AddListener(OnVolumeChanged);
            onChangeVolume = e;
            UIEventListen.Get(sliderVolumn.gameObject).onDown = OnVolumeChangeStart;
            UIEventListen.Get(sliderVolumn.gameObject).onUp = OnVolumeChangeEnd;
        }

      
        public float CurProgressVal = 0;        
        private float _totalTime = 0;
        private bool _dragingProgress = false;
        private bool _progressUpdating = false;
        /// <summary>
        /// Returns early for changes made by SetProgress, so only changes from the slider itself
        /// reach the callback and refresh the hide timer.
        /// </summary>
        public void OnProgressValChanged(float val)
        {       
           if(_progressUpdating)
                return;
           
            SetAlive();
            if (OnProgressChanged != null)
                OnProgressChanged(val, _dragingProgress);

        }

        public void OnVolumeChanged(float val)
        {
            SetAlive();
            if (onChangeVolume != null)
                onChangeVolume(val);
        }

        private void OnProgressChangeStart(PointerEventData eventData)
        {
            _dragingProgress = true;
        }

         private void OnProgressChangeEnd(PointerEventData eventData)
        {
            _dragingProgress = false;
        }

        public void OnVolumeChangeStart(PointerEventData eventData)
        {
            if (onChangeVolumeStart != null)
            {
                onChangeVolumeStart(sliderVolumn.value);
            }
        }

        public void OnVolumeChangeEnd(PointerEventData eventData)
        {
            float val = sliderVolumn.value;
            if (onChangeVolumeEnd != null)
            {
                onChangeVolumeEnd(val);
            }
        }

        /// <summary>
        /// Removes every value-changed listener, including OnVolumeChanged, so the volume callback
        /// stops until AddSliderVolumnValChangedEvent runs again; the pointer down and up handlers
        /// stay attached.
        /// </summary>
        public void RemoveSliderVolumnValChangedEvent()
        {
            sliderVolumn.onValueChanged.RemoveAllListeners();
        }


        private ProgressChangedEvent OnProgressChanged;




        /// <summary>
        /// Hover is only forwarded to the public delegate fields; the panel itself does nothing on
        /// enter or exit.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (onPointEnter != null)
            {
                onPointEnter(eventData);
            }

        }

        public OnPointerEventVideo onPointEnter;

        public void OnPointerExit(PointerEventData eventData)
        {
            if (onPointerExit != null)
            {
                onPointerExit(eventData);
            }
        }
        public OnPointerEventVideo onPointerExit;

    }
}
