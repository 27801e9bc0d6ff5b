/*
 * Compact player UI: one play button that starts or stops playback and spins while playing, plus a
 * title and a single elapsed-time label. SetUp finds its children by name. Status and progress
 * callbacks from the proxy update the labels. During Loading the loading block covers the play
 * button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AudioFactory
{
    /// <summary>
    /// 音频播放器精简样式 --  视图
    /// </summary>
    internal class AudioPlayerLiteView : AudioPlayerView
    {
        #region Unity Component
        
        private Button _playButton;

        private Text _title;
        private Text _time;
        
        #endregion
        public override void SetUp(GameObject root)
        {
            if (!root)
            {
                return;
            }
            
            base.SetUp(root);
            
            //-------------
            // Unity Event
            //-------------
            _playButton = root.transform.Find("PlayButton").GetComponent<Button>();
            _playButton.onClick.AddListener(OnPlayButton);

            var infoPanel = root.transform.Find("InfoPanel");
            
            // 标题
            _title = infoPanel.Find("Title").GetComponent<Text>();

            // 时间
            _time = infoPanel.Find("Time").GetComponent<Text>();
        }

        private void OnPlayButton()
        {
            if (Presenter.Proxy.IsPlaying)
            {
                // Stops rather than pauses, and resets the spin so the button sits upright again.
                _playButton.transform.rotation = Quaternion.identity;

                StopEvent?.Invoke();
            }
            else
            {
                // OnPlay does nothing when no file path is set.
                OnPlay();
            }
        }

        public override void OnFilePathChanged(string path)
        {
            _title.text = GetTitle();
        }

        protected override void PresenterChanged(IAudioPlayerPresenter presenter)
        {
            if (presenter == null)
            {
                return;
            }
            _title.text = GetTitle();
            OnPlayStausChanged(presenter.Proxy.PlayStatus);
        }

        public override void OnPlayStausChanged(PlayStatus status)
        {
            switch (status)
            {
                // Playback states only refresh the elapsed time. For example, progress 0.5 of a 90
                // s track shows 00:45.
                case PlayStatus.Null:
                case PlayStatus.Playing:
                case PlayStatus.Pause:
                case PlayStatus.Stop:
                    _time.text = TimeFormat(Presenter.Proxy.Progress * Presenter.Proxy.Length);
                    break;
                case PlayStatus.Error:
                    _title.text = PlayFail;
                    _time.text = NoTime;
                    SetLoadingBlock(false);
                    break;
                case PlayStatus.Ready:
                    _title.text = GetTitle();
                    _time.text = TimeFormat(Presenter.Proxy.Progress * Presenter.Proxy.Length);
                    SetLoadingBlock(false);
                    break;
                case PlayStatus.Loading:
                    _title.text = Waiting;
                    _time.text = NoTime;
                    SetLoadingBlock(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("status", status, null);
            }
        }

        public override void OnProgressChanged(float progress)
        {
            // Reads the proxy's current progress instead of the argument.
            _time.text = TimeFormat(Presenter.Proxy.Progress * Presenter.Proxy.Length);
        }

        protected override GameObject GetLoadingTarget()
        {
            return _playButton.gameObject;
        }

        public override void Update()
        {
            if (Presenter.Proxy.IsPlaying)
            {
                // Spins the button clockwise about its Z axis at 100 degrees per second, whatever
                // the frame rate.
                _playButton.transform.Rotate(new Vector3(0, 0, -1) * Time.deltaTime * 100, Space.Self);
            }
        }
    }
}
