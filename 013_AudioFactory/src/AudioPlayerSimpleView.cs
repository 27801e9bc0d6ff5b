/*
 * Minimal player UI with one volume-icon button that toggles between playing and stopped. It has
 * no title, time or seek display, and only the loading states change what it shows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AudioFactory
{
    /// <summary>
    /// 音频播放器-极简样式 --  视图
    /// </summary>
    internal class AudioPlayerSimpleView : AudioPlayerView
    {
        #region Uniy Component
        private Button _volumeButton;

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
            _volumeButton = root.transform.Find("Volume").GetComponent<Button>();
            _volumeButton.onClick.AddListener(OnSimpleBtnVolumeClick);
        }

        /// <summary>
        /// Playback states need no redraw here. Error and Ready both hide the loading block and
        /// show the button again, while Loading hides the button behind the block.
        /// </summary>
        public override void OnPlayStausChanged(PlayStatus status)
        {
            switch (status)
            {
                case PlayStatus.Null:
                case PlayStatus.Playing:
                case PlayStatus.Pause:
                case PlayStatus.Stop:
                    break;
                case PlayStatus.Error:
                    SetLoadingBlock(false);
                    break;
                case PlayStatus.Ready:
                    SetLoadingBlock(false);
                    break;
                case PlayStatus.Loading:
                    SetLoadingBlock(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("status", status, null);
            }
        }

        #region Help Method
        protected override GameObject GetLoadingTarget()
        {
            return _volumeButton.gameObject;
        }

        /// <summary>
        /// Stops rather than pauses. Starting goes through OnPlay, so it needs a file path.
        /// </summary>
        void OnSimpleBtnVolumeClick()
        {
            if (Presenter.Proxy.IsPlaying)
            {
                StopEvent?.Invoke();
            }
            else
            {
                OnPlay();
            }
            
        }
        
        #endregion
    }
}
