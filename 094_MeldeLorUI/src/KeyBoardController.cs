using System;
using JetBrains.Annotations;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Keys for a playing video: Escape leaves full screen, Space pauses. The player polls it only while it plays.
    /// </summary>
    public class KeyBoardController : IPeripheralController
    {
        private readonly VideoPlayer _videoPlayer;

        /// <exception cref="ArgumentNullException"></exception>
        public KeyBoardController([NotNull] VideoPlayer videoPlayer)
        {
            if (videoPlayer == null)
            {
                throw new ArgumentNullException(nameof(videoPlayer));
            }

            _videoPlayer = videoPlayer;
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && _videoPlayer.IsFullScreen)
            {
                _videoPlayer.ExitFullScreen();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                _videoPlayer.Pause();
            }
        }
    }
}
