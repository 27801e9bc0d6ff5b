/*
 * Declares the contracts of the video path: the texture format, a player that owns a Texture2D
 * sized by Init, a receiver of texture updates, and listeners for a packet being received, played
 * or removed.
 */
using SmashPlayer.Src.Core.Base;
using UnityEngine;

namespace SmashPlayer.Src.Core.Video
{
    public enum VideoTextureFormat
    {
        RGBA32,
    }

    public interface IUnityTexturePlayer
    {
        Texture2D texture { get; }
        void Init(int width, int height, TextureFormat textureFormat);
    }

    public interface ITextureUpdate
    {
        void TextureUpdate(Texture2D texture);
    }

    public interface IVideoPacketEventDispatcher
    {
        void OnReceived(VideoPacket packet);
        void OnPlayed(VideoPacket packet);
        void OnRemoved(VideoPacket packet);
    }

    public interface IVideoDataBusEventDispather
    {
    }
}
