/*
 * Event sink for audio packets that writes each delivered packet's samples into the current
 * AudioClip at the packet's offsetSamples; added, played and removed events do nothing, and
 * delivery is skipped while no clip is set.
 */
using UnityEngine;

namespace SmashPlayer.Src.Core.Audio
{
    public class AudioPacketProcessor : IAudioPacketEventDispatcher, IAudioClipUpdate
    {
        public AudioClip audioClip { get; set; }

        public void OnAudioClipUpdate(AudioClip audioClip)
        {
            this.audioClip = audioClip;
        }

        public void OnAdded(AudioPacket packet)
        {
            
        }

        public void OnDelivered(AudioPacket packet)
        {
            if (audioClip != null)
            {
                audioClip.SetData(packet.samplingData, packet.offsetSamples);
            }
        }

        public void OnPlayed(AudioPacket packet)
        {
            
        }

        public void OnRemoved(AudioPacket packet)
        {
            
        }
    }
}
