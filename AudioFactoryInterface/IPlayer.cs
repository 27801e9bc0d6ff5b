using UnityEngine;

namespace AudioFactory
{
    /// <summary>
    /// What a player offers: its source (a local file or an NDR id), play settings, position (Progress 0-1, Time and
    /// Length in seconds) and the play controls.
    /// </summary>
    public interface IPlayer
    {
        string FilePath { get; set; }
        string NdrGuid { get; set; }
        bool IsLoop { get; set; }
        bool IsAutoPlay { get; set; }
        bool IsPlaying { get; }
        float Volume { get; set; }
        float Progress { get; set; }
        float Duration { get; set; }
        float Time { get; set; }
        float Length { get; }
        float Speed { get; set; }
        float Pitch { get; set; }
        bool Audio3D { get; set; }
        float DopplerLevel { get; set; }
        float Spread { get; set; }
        AudioRolloffMode RolloffMode { get; set; }
        float MinDistance { get; set; }
        float MaxDistance { get; set; }

        void Play();
        void Pause();
        void Stop();
        void SetPlayerParams(PlayParams @params);
    }
}
