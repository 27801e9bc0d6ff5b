/*
 * Media player for video that keeps the texture player and the chosen texture format. When decoder
 * initialisation succeeds, it first creates the texture at the stream's width and height and then
 * runs the base success handling.
 */
using System;
using SmashPlayer.Src.Core.Base;
using UnityEngine;

namespace SmashPlayer.Src.Core.Video
{
    public class VideoPlayer : MediaPlayer
    {
        private VideoTextureFormat m_VideoTextureFormat = VideoTextureFormat.RGBA32;

        public VideoPlayer(IWorkSites workSites, IUnityTexturePlayer unityTexturePlayer, IUnityPlayer unityPlayer) :
            base(workSites, unityPlayer)
        {
            if (unityTexturePlayer == null)
                throw new ArgumentNullException("unityTexturePlayer");
            this.unityTexturePlayer = unityTexturePlayer;
        }

        #region Datas

        public VideoInfo videoInfo
        {
            get { return mediaInfo as VideoInfo; }
        }

        public VideoTextureFormat videoTextureFormat
        {
            get { return m_VideoTextureFormat; }
            set { m_VideoTextureFormat = value; }
        }

        public IUnityTexturePlayer unityTexturePlayer { get; private set; }

        #endregion

        #region IDecoderInitEventDispatcher Implementation

        public override void OnInitSuccess()
        {
            // videoInfo is mediaInfo cast to VideoInfo, so mediaInfo must be a VideoInfo by the
            // time initialisation succeeds, or this line throws.
            unityTexturePlayer.Init(videoInfo.width, videoInfo.height, SmashPlayerUtil.GetVideoTextureFormat(videoTextureFormat));
            base.OnInitSuccess();
        }

        #endregion
    }
}
