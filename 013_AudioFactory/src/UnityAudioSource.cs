/*
 * Adapts a Unity AudioSource to IAudioSource, clamping speed, pitch, doppler, spread and distances
 * to fixed ranges. Speed writes the source pitch and sets an exposed mixer parameter to its
 * reciprocal, fetching the mixer group from ABLoader on first use; Pitch resets Speed to 1 before
 * writing. Most members reach the source through a getter that logs and throws when it is null,
 * and ClearAudio and Release destroy the clip and the component.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace AudioFactory
{
    internal class UnityAudioSource : IAudioSource
    {
        /// <summary>
        /// Kept apart from the source pitch: Speed reads this field while Pitch reads the source,
        /// though both write the same pitch.
        /// </summary>
        private float _speed;
        private readonly AudioSource _audioSource;
        private AudioMixerGroup _mixerGroup;

        public float Time
        {
            get { return AudioSource.time; }
            set { AudioSource.time = value; }
        }

        public float Length
        {
            get { return AudioSource.clip ? AudioSource.clip.length : 0; }
        }

        public bool IsLoop
        {
            get { return AudioSource.loop; }
            set { AudioSource.loop = value; }
        }

        public bool IsAutoPlay
        {
            get { return AudioSource.playOnAwake; }
            set { AudioSource.playOnAwake = value; }
        }

        public bool IsPlaying
        {
            get { return AudioSource.isPlaying; }
        }

        public float Volume
        {
            get { return AudioSource.volume; }
            set { AudioSource.volume = value; }
        }

        public float Speed
        {
            get { return _speed; }
            set
            {
                // Range 0.5 to 2: a request of 3 becomes 2, and the mixer parameter is then set to
                // 0.5.
                value = Mathf.Clamp(value, 0.5f, 2);
                _speed = value;
                if (_mixerGroup == null)
                {
                    // The group is fetched and routed to the source once; later sets reuse the
                    // stored group.
                    ABLoader.GetAudioMixer(group =>
                    {
                        _mixerGroup = group;
                        AudioSource.outputAudioMixerGroup = _mixerGroup;
                    });
                }


                AudioSource.pitch = _speed;
                _mixerGroup.audioMixer.SetFloat("MyExposedParam", 1f / _speed);
            }
        }

        public float Pitch
        {
            get { return AudioSource.pitch; }
            set
            {
                // Resetting speed first sets the mixer parameter back to 1 before the pitch is set
                // alone.
                if (_speed != 1f)
                {
                    Speed = 1f;
                }
                value = Mathf.Clamp(value, 0.5f, 2);
                AudioSource.pitch = value;
            }
        }

        private AudioSource AudioSource
        {
            get
            {
                // Unity's overloaded equality makes a destroyed component count as null here too,
                // so every access after destruction throws.
                if (_audioSource != null) return _audioSource;
                AudioPlayerLogHandler.LogInfo("Audio Source Is Null");
                throw new System.NullReferenceException("Audio Source Is Null");
            }
        }

        public UnityAudioSource(AudioSource audioSource)
        {
            _audioSource = audioSource;
            // Play-on-awake is switched off when the source is wrapped; IsAutoPlay maps to this
            // same flag.
            AudioSource.playOnAwake = false;
        }

        public void Play()
        {
            AudioSource.Play();
        }

        public void Pause()
        {
            AudioSource.Pause();
        }

        public void Stop()
        {
            AudioSource.Stop();
        }

        public void Release()
        {
            // Destroy takes effect at the end of the frame; after that, members that reach the
            // source throw through the getter.
            Object.Destroy(_audioSource);
        }

        public object Audio
        {
            get { return AudioSource.clip; }
            set
            {
                // Values that are null or not an AudioClip are ignored and the current clip stays.
                var clip = value as AudioClip;
                if (clip)
                {
                    AudioSource.clip = clip;
                }
            }
        }

        public bool HasAudio()
        {
            // Unity's implicit bool is false when there is no clip or the clip has been destroyed.
            return AudioSource.clip;
        }

        public void ClearAudio()
        {
            if (!AudioSource) return;
            if (!AudioSource.clip) return;
            // allowDestroyingAssets is true, so the clip object is destroyed even if it is an
            // asset, and any other holder of it is left with a destroyed reference.
            Object.DestroyImmediate(AudioSource.clip, true);
            AudioSource.clip = null;
        }

        public GameObject Target { get { return AudioSource.gameObject; } }

        public bool Audio3D
        {
            // Only a blend of exactly 1 reads as 3D; the setter writes only 1 or 0.
            get { return AudioSource.spatialBlend == 1f; }
            set { AudioSource.spatialBlend = value ? 1 : 0; }
        }

        public float DopplerLevel
        {
            get { return AudioSource.dopplerLevel; }
            set
            {
                // Doppler range is 0 to 5; a request of 8 becomes 5.
                value = Mathf.Clamp(value, 0, 5);
                AudioSource.dopplerLevel = value;
            }
        }

        public float Spread
        {
            get { return AudioSource.spread; }
            set
            {
                // Spread range is 0 to 360 degrees.
                value = Mathf.Clamp(value, 0, 360);
                AudioSource.spread = value;
            }
        }

        public AudioRolloffMode RolloffMode
        {
            get { return AudioSource.rolloffMode; }
            set { AudioSource.rolloffMode = value; }
        }

        public float MinDistance
        {
            get { return AudioSource.minDistance; }
            set
            {
                value = Mathf.Clamp(value, 0, float.MaxValue);
                AudioSource.minDistance = value;
                // Keeps max above min: setting min to 600 while max is 500 raises max to 601.
                if (MaxDistance <= value)
                    MaxDistance = MinDistance + 1;
            }
        }

        public float MaxDistance
        {
            get { return AudioSource.maxDistance; }
            set
            {
                // Max can equal min but not go below it: with min 10, a request of 5 becomes 10.
                value = Mathf.Clamp(value, MinDistance, float.MaxValue);
                AudioSource.maxDistance = value;
            }
        }
    }
}
