using System.Collections.Generic;
using SmashPlayer.Src.Core.Audio;
using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.Core.FFmpeg;
using SmashPlayer.Src.UnityComponent;
using UnityEngine;

namespace SmashPlayer
{
    /// <summary>
    /// Plays a media file's audio stream: FFmpeg decodes it on threads of its own and the samples stream through a
    /// looping clip on this object's AudioSource (added when missing), whose position is the play clock.
    /// </summary>
    public class SmashAudioPlayer : SmashMediaPlayer
    {
        private UnityAudioPlayer unityAudioPlayer;

        /// <summary>The AudioSource's volume.</summary>
        public float volume
        {
            get { return unityAudioPlayer.audioSource.volume; }
            set { unityAudioPlayer.audioSource.volume = value; }
        }

        public AudioSource audioSource { get { return unityAudioPlayer.audioSource; } }

        protected override void OnCreatePlayer()
        {
            var processor = new AudioPacketProcessor();
            var database = new AudioDatabase(processor, AudioBuffer.lengthSamples);
            var dataBus = new AudioDataBus(database, new Queue<Packet>(), null);
            var decoder = new FFmpegAudioDecoder();
            decoder.eventDispather = dataBus;
            unityAudioPlayer = new UnityAudioPlayer(database, processor);
            player = new AudioPlayer(new WorkSites(decoder, dataBus, database), unityAudioPlayer, unityAudioPlayer);
        }

        protected override void OnAwake()
        {
            var source = GetComponent<AudioSource>();
            unityAudioPlayer.audioSource = source != null ? source : gameObject.AddComponent<AudioSource>();
        }
    }
}
