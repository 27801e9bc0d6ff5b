/*
 * A creatable asset that stores one AudioMixerGroup reference, assigned in the Unity inspector.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace AudioFactory
{
    [CreateAssetMenu]
    public class AudioMixerCache : ScriptableObject
    {
        [SerializeField]
        public AudioMixerGroup MixerGroup;
    }
}
