/*
 * Drives one chapter row of a video's mark list. Awake binds the child NextIcon, Progress, Title
 * and PlayBtn objects. InitData stores the chapter title, its begin time and a click callback. The
 * EndTime setter derives the chapter length that UpdateTime uses to fill the progress slider.
 * EndTime has to be set after InitData, because its setter reads startTime.
 */
using PlayerShellCommon.EventDispatcher;
using PlayerShellCommon.Utils;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VideoTag;

namespace PlayerShellPlugin.Scripts.Widget.MarkUIs
{
    public class MarkChapterItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject nextIcon;

        [SerializeField]
        private Button playBtn;

        [SerializeField]
        private Slider progressSlider;

        [SerializeField]
        private Text titleText;

        /// <summary>
        /// Chapter length, endTime minus startTime; stays 0 until EndTime is set.
        /// </summary>
        private float totlaTime = 0;

        private float endTime = 0;

        private float startTime = 0f;

        private UnityAction<int> callback;

        private void Awake()
        {
            nextIcon = transform.Find("NextIcon").gameObject;
            nextIcon.SetActive(false);
            progressSlider = transform.Find("Progress").GetComponent<Slider>();
            progressSlider.value = 0f;
            titleText = transform.Find("Title").GetComponent<Text>();
            playBtn = transform.Find("PlayBtn").GetComponent<Button>();
            playBtn.onClick.AddListener(OnClick);
        }

        public void InitData(Chapter chapter, UnityAction<int> _callback)
        {
            callback = _callback;
            titleText.text = chapter.Title;
            this.startTime = chapter.BeginTime;
        }

        private void OnClick()
        {
            if(callback != null)
            {
                // The float begin time is cast to int, so a chapter starting at 12.8 reports 12.
                callback((int)startTime);
            }
        }

        /// <summary>
        /// Maps playback time onto the slider: before the start it reads 0, past endTime 1,
        /// otherwise the elapsed fraction; with startTime 10 and endTime 40 (length 30), curTime 25
        /// gives (25 - 10) / 30 = 0.5. A negative endTime leaves the slider untouched once curTime
        /// reaches startTime.
        /// </summary>
        public void UpdateTime(float curTime)
        {
            if(curTime < startTime)
            {
                progressSlider.value = 0f;
            }
            else if(endTime >= 0)
            {
                if(curTime > endTime)
                {
                    progressSlider.value = 1f;
                }
                else
                {
                    var value = (curTime - startTime) / totlaTime;
                    progressSlider.value = value;
                }
            }

        }

        public float EndTime
        {
            set
            {
                endTime = value;
                // Computed from the startTime held at this moment, so a later InitData with
                // another begin time does not change it.
                totlaTime = endTime - startTime;
            }
        }

        public bool HasNext
        {
            set
            {
                // Shows or hides the next-chapter icon directly; there is no getter.
                nextIcon.SetActive(value);
            }
        }
    }
}
