/*
 * Describes a sound a proxy controls: the clip as an untyped Audio object, playback position,
 * looping, volume, speed and pitch, plus the 3D spatial settings that matter when Audio3D is set.
 */
using UnityEngine;

namespace AudioFactory
{
    /// <summary>The sound a proxy plays: the clip (Audio), its position and the 2D/3D settings.</summary>
    public interface IAudioSource : IRelease
    {
        /// <summary>
        /// Time is the playback position and Length the clip length, in the same units.
        /// </summary>
        float Time { get; set; }
        float Length { get; }
        bool IsLoop { get; set; }
        bool IsAutoPlay { get; set; }
        bool IsPlaying { get; }
        float Volume { get; set; }
        float Speed { get; set; }
        float Pitch { get; set; }
        object Audio { get; set; }
        GameObject Target { get; }
        bool Audio3D { get; set; }
        float DopplerLevel { get; set; }
        float Spread { get; set; }
        AudioRolloffMode RolloffMode { get; set; }
        float MinDistance { get; set; }
        float MaxDistance { get; set; }

        void Play();
        void Pause();
        void Stop();
        bool HasAudio();
        void ClearAudio();
    }
}
