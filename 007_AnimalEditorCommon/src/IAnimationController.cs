using System.Collections.Generic;
using UnityEngine;

namespace AnimalEditor.Common
{
    /// <summary>
    /// Contract for playing and steering an animal's animation: play by clip name or by id, pause,
    /// resume, seek by time, and reach the audio sources tied to actions or played on their own.
    /// Every parameter of Play and PlayWithId has a default, so both can be called bare.
    /// </summary>
    public interface IAnimationController
    {
        bool Play(string clipName = null, bool once = false, bool blend = true);

        string PlayWithId(string id = null, bool once = false, bool blend =true);

        bool PlayIndependentAudioByName(string name);

        bool IsPlaying { get; }

        float CurrentAnimationLength { get; }

        void Pause();
        void Resume();

        void SetTime(float time);

        float GetTime();
        AudioSource GetIndepentAudioSource();
        List<AudioSource> GetActionAudioSources();
        void FixedTime(float time);
        void FixedTimeNormalized(float t);
    }
}
