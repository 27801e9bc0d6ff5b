using UnityEngine;

namespace AudioFactory
{
    /// <summary>Makes a player proxy on an object that holds (or gets) an AudioSource.</summary>
    public interface IAudioFactory
    {
        IAudioPlayerProxy Create(GameObject audioSource);
    }
}
