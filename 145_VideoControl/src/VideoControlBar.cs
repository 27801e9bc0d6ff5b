using MeldeLor.UI;
using SmashPlayer.Src.Core.Base;
using UnityEngine;
using UnityEngine.UI;

namespace VideoControl
{
    /// <summary>
    /// 控制条: the bar under a VideoControl (its "VideoControlBar" child). It holds the play button ("Button"), which
    /// pauses while playing and plays otherwise, showing the control's pause image while playing, its play image when
    /// loaded and its stop image when nothing is loaded; and the progress slider ("Slider"), which follows and seeks the
    /// control's player through a VideoPlayerProgressBar.
    /// </summary>
    [DisallowMultipleComponent]
    public class VideoControlBar : MonoBehaviour
    {
        private const float ButtonWidth = 40f;

        private VideoControl _control;
        private VideoPlayer _player;
        private Button _button;
        private Image _buttonImage;

        private void Awake()
        {
            _control = GetComponentInParent<VideoControl>();
            _player = GetComponentInParent<VideoPlayer>();

            var button = new UguiButtonCreator().Create();
            button.transform.SetParent(transform, false);
            button.GetComponentInChildren<Text>().text = string.Empty;
            var buttonRect = (RectTransform)button.transform;
            buttonRect.anchorMin = Vector2.zero;
            buttonRect.anchorMax = Vector2.up;
            buttonRect.pivot = new Vector2(0, 0.5f);
            buttonRect.sizeDelta = new Vector2(ButtonWidth, 0);
            buttonRect.anchoredPosition = Vector2.zero;
            _button = button.GetComponent<Button>();
            _buttonImage = button.GetComponent<Image>();
            _button.onClick.AddListener(OnButtonClick);

            var slider = new UguiSliderCreator().Create();
            slider.transform.SetParent(transform, false);
            var sliderRect = (RectTransform)slider.transform;
            sliderRect.anchorMin = Vector2.zero;
            sliderRect.anchorMax = Vector2.one;
            sliderRect.offsetMin = new Vector2(ButtonWidth + 10, 10);
            sliderRect.offsetMax = new Vector2(-10, -10);
            var progressBar = slider.AddComponent<VideoPlayerProgressBar>();
            progressBar.CtrlBar = slider.GetComponent<Slider>();
            progressBar.Player = _player;
        }

        private bool Playing
        {
            get { return _player.Initialized && _player.player.playState == PlayState.Play; }
        }

        private void OnButtonClick()
        {
            if (Playing)
                _control.Pause();
            else if (_player.Initialized)
                _control.Play();
        }

        private void Update()
        {
            var sprite = Playing ? _control.SpritePause : _player.Initialized ? _control.SpriteStart : _control.SpriteStop;
            if (sprite != null)
                _buttonImage.sprite = sprite;
        }
    }
}
