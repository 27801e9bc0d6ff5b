using System.Collections.Generic;
using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.Core.FFmpeg;
using SmashPlayer.Src.Core.Video;
using SmashPlayer.Src.UnityComponent;
using UnityEngine;
using UnityEngine.UI;

namespace SmashPlayer
{
    /// <summary>
    /// Plays a media file's video stream: FFmpeg decodes it on threads of its own into a texture of the picture's size,
    /// which is shown on the RawImages in renderUGUIs and on the renderers (or RawImages) of the objects in renderTargets.
    /// </summary>
    public class SmashVideoPlayer : SmashMediaPlayer
    {
        public List<GameObject> renderTargets = new List<GameObject>();
        public List<RawImage> renderUGUIs = new List<RawImage>();

        private UnityTexturePlayer texturePlayer;

        /// <summary>The texture frames are drawn into; null until a file is loaded.</summary>
        public Texture2D texture { get { return texturePlayer.texture; } }

        protected override void OnCreatePlayer()
        {
            var processor = new VideoPacketProcessor();
            var database = new VideoDatabase(processor);
            var dataBus = new VideoDataBus(database, new Queue<Packet>(), null);
            var decoder = new FFmpegVideoDecoder();
            decoder.eventDispather = dataBus;
            texturePlayer = new UnityTexturePlayer(database, processor);
            texturePlayer.onTextureCreatedEvent += ShowTexture;
            player = new Src.Core.Video.VideoPlayer(new VideoWorkSites(decoder, dataBus, database), texturePlayer, texturePlayer);
        }

        /// <summary>Hands the texture to the render targets (when it is made at a load).</summary>
        private void ShowTexture()
        {
            var tex = texturePlayer.texture;
            foreach (var rawImage in renderUGUIs)
                if (rawImage != null)
                    rawImage.texture = tex;
            foreach (var target in renderTargets)
            {
                if (target == null)
                    continue;
                var rawImage = target.GetComponent<RawImage>();
                if (rawImage != null)
                    rawImage.texture = tex;
                var renderer = target.GetComponent<Renderer>();
                if (renderer != null)
                    renderer.material.mainTexture = tex;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            texturePlayer.OnDestroy();
        }
    }
}
