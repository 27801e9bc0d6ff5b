/*
 * Receives frame events from VideoDatabase. It copies each played frame into the Unity texture
 * supplied through TextureUpdate and then raises onTextureUpdate. Received frames are ignored, and
 * removed frames are only logged.
 */
using System;
using SmashPlayer.Src.Core.Base;
using UnityEngine;

namespace SmashPlayer.Src.Core.Video
{
    public class VideoPacketProcessor : IVideoPacketEventDispatcher, ITextureUpdate
    {
        public Action onTextureUpdate;

        public Texture2D texture { get; private set; }

        public void TextureUpdate(Texture2D texture)
        {
            this.texture = texture;
        }

        public void OnPlayed(VideoPacket packet)
        {
            SetTexture(packet);
        }

        public void SetTexture(VideoPacket packet)
        {
            if (texture != null)
            {
                // Frames whose size differs from the texture are skipped without notice, as are
                // all frames before a texture is set.
                if (texture.width == packet.width && texture.height == packet.height)
                {
                    texture.LoadRawTextureData(packet.buffer);
                    texture.Apply();
                    if (onTextureUpdate != null)
                        onTextureUpdate();
                }
            }
        }


        public void OnReceived(VideoPacket packet)
        {
        }


        public void OnRemoved(VideoPacket packet)
        {
            Debug.Log("OnRemoved:" + packet);
        }
    }
}
