/*
 * Contracts for audio playback: a player on an AudioSource sized by sample count, channels and
 * rate, a receiver of new clips, and notifications over each packet's lifetime.
 */
using UnityEngine;

namespace SmashPlayer.Src.Core.Audio
{
    public interface IUnityAudioPlayer
    {
        AudioSource audioSource { get; set; }
        void Init(int lengthSamples, int channels, int sampleRate);
    }

    public interface IAudioClipUpdate
    {
        void OnAudioClipUpdate(AudioClip audioClip);
    }

    public interface IAudioPacketEventDispatcher
    {
        void OnAdded(AudioPacket packet);
        void OnDelivered(AudioPacket packet);
        void OnPlayed(AudioPacket packet);
        void OnRemoved(AudioPacket packet);
    }

    public interface IAudioDataBusEventDispather
    {
    }
}
