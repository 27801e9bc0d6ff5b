/*
 * Keeps a slider in step with a media player and seeks when the user presses, drags or releases
 * it. Each frame, unless the user is holding it, Update eases the slider toward play time divided
 * by duration. Pointer down stops that tracking and seeks, dragging seeks at most about every 0.2
 * s, and pointer up seeks again and resumes tracking. Player must be assigned, and every seek
 * turns the slider's 0–1 value into milliseconds.
 */
using SmashPlayer.Src.UnityComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VideoControl
{
    /// <summary>
    /// 视频进度条
    /// </summary>
    public class VideoPlayerProgressBar : MonoBehaviour, IPointerDownHandler,IPointerUpHandler,
        IPointerEnterHandler, IPointerExitHandler, IDragHandler
    {
        #region 变量集
        public SmashMediaPlayer Player;
        /// <summary>
        /// 进度条
        /// </summary>
        public Slider CtrlBar;

        /// <summary>
        /// False while the pointer is down, so Update does not overwrite the value the user is
        /// dragging.
        /// </summary>
        private bool _updateCtrlBarValue = true;
        private float _seekValue;
        private float _deltaTime;

        /// <summary>
        /// Lerp factor per frame, not a duration: each Update covers 80% of the remaining gap.
        /// </summary>
        private const float SeekSmoothTime = 0.8f;
        private const float DragTime = 0.2f;
        #endregion


        private void Start()
        {
            // Falls back to a Slider on the same object; without one, the component disables
            // itself so Update never runs.
            if (CtrlBar == null)
                CtrlBar = GetComponent<Slider>();
            if (CtrlBar == null)
            {
                Debug.LogWarning("Slider can not found.");
                this.enabled = false;
                return;
            }
        }

        private void Update()
        {
            if (!Player.Initialized)
                return;
            
            if (_updateCtrlBarValue)
            {
                float ctrlBarValue = 0;
                // A zero or negative duration leaves the target at 0 instead of dividing by it.
                if (Player.player.mediaInfo.durationS > 0)
                {
                    ctrlBarValue = Player.player.playTimeS / Player.player.mediaInfo.durationS;
                    ctrlBarValue = Mathf.Clamp01(ctrlBarValue);
                }
                // Example: moving from 0 toward 0.5, the bar shows 0.4, then 0.48, then 0.496.
                _seekValue = Mathf.Lerp(_seekValue, ctrlBarValue, SeekSmoothTime);
                CtrlBar.value = _seekValue;
            }
        }

        /// <summary>
        /// 光标悬停
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
          
        }

        /// <summary>
        /// 光标移出组件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
  
        }

        /// <summary>
        /// 点击组件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerDown(PointerEventData eventData)
        {
            _updateCtrlBarValue = false;
            Seek();
            _deltaTime = 0;
        }

        /// <summary>
        /// 弹起时
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerUp(PointerEventData eventData)
        {
            _updateCtrlBarValue = true;
            Seek();
        }

        /// <summary>
        /// 拖拽进度条
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(PointerEventData eventData)
        {
            // Adds frame time on each drag event and seeks once the total passes 0.2 s, then
            // resets, which limits how often dragging seeks.
            _deltaTime += Time.deltaTime;
            if (_deltaTime > DragTime)
            {
                _deltaTime = 0;
                Seek();
            }
        }

        /// <summary>
        /// 进度条跳转
        /// </summary>
        private void Seek()
        {
            if (!Player.Initialized)
                return;
            var ctrlBarRate = CtrlBar.value;
            // Syncing _seekValue keeps the bar from easing back from an old value when tracking
            // resumes.
            _seekValue = ctrlBarRate;
            // Example: a value of 0.25 on a 120 s clip gives 30 s, which is sent as 30000 ms.
            var seekTime = ctrlBarRate * Player.player.mediaInfo.durationS;
            Player.Seek(seekTime * 1000);
        }
    }
}
