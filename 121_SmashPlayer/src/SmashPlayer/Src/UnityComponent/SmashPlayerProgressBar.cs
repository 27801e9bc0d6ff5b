/*
 * Slider that shows and sets the media position. While it is not pressed, each frame eases the
 * slider toward playTime divided by duration. Pointer down, drag and pointer up seek to the
 * slider's value, turned into seconds and then milliseconds for SmashMediaPlayer.Seek.
 */
using SmashPlayer.Src.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SmashPlayer.Src.UnityComponent
{
    public class SmashPlayerProgressBar : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler
    {
        public SmashMediaPlayer player;
        public Slider ctrlBar;

        void Start()
        {
            if (ctrlBar == null)
                ctrlBar = GetComponent<Slider>();
            if (ctrlBar == null)
            {
                Debug.LogWarning("Slider can not found.");
                enabled = false;
                return;
            }
        }

        /// <summary>
        /// Off while the pointer is held, so Update does not move the slider under the user.
        /// </summary>
        bool updateCtrlBarValue = true;
        float seekValue = 0;
        float seekSmoothTime = 0.8f;
        float dragTime = 0.2f;
        float deltaTime = 0;
        void Update()
        {
            if (!player.Initialized)
                return;

            if (!updateCtrlBarValue)
                return;
            float value = 0;
            // A duration of zero leaves the target at 0; 30 s played of 120 s gives 0.25.
            if (player.player.mediaInfo.durationS > 0)
            {
                value = player.player.playTimeS / player.player.mediaInfo.durationS;
                value = Mathf.Clamp01(value);
            }
            // Uses a fixed factor of 0.8 per frame, not scaled by time: from 0 toward 0.25 the
            // slider goes to 0.2 and then to 0.24.
            seekValue = Mathf.Lerp(seekValue, value, seekSmoothTime);
            ctrlBar.value = seekValue;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }
        public void OnPointerExit(PointerEventData eventData)
        {
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            updateCtrlBarValue = false;
            Seek();

            deltaTime = 0;
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            updateCtrlBarValue = true;
            Seek();
        }
        public void OnDrag(PointerEventData eventData)
        {
            // Limits drag seeks to one per 0.2 s of summed frame time; pointer down resets the
            // timer.
            deltaTime += Time.deltaTime;
            if (deltaTime > dragTime)
            {
                deltaTime = 0;
                Seek();
            }
        }

        void Seek()
        {
            float value = ctrlBar.value;
            // Matching seekValue to the slider lets easing continue from the chosen point after
            // release.
            seekValue = value;
            float timeS = value * player.player.mediaInfo.durationS;
            player.Seek(timeS * 1000);
            Debug.Log("Seek:" + timeS);
        }
    }
}
