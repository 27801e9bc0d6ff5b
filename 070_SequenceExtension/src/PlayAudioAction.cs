/*
 * Fades the volume of a single AudioSource, or of the global AudioListener, toward a target over a
 * given number of seconds. The fade runs as a coroutine through CoroutineMgr. Per-source fades are
 * tracked in a static dictionary and the listener fade in one static slot, so starting a new fade
 * on the same target first stops the running one and invokes its callback. SetVolumeC does the
 * stepping: a null source selects the listener branch, and the coroutine clears its own tracking
 * entry when it ends.
 */
using NS_Sequence;
using GarreLor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SequenceExtension
{
    public class PlayAudioAction
    {
        /// <summary>
        /// Maps each source to its running fade; an entry exists only while a fade with nonzero
        /// time is in progress.
        /// </summary>
        static Dictionary<AudioSource, Data> audioDic = new Dictionary<AudioSource, Data>();

        class Data
        {
            public Coroutine coroutine;

            public Action callback;
        }

        /// <summary>
        /// A time of zero sets the volume at once and calls callback synchronously without
        /// recording anything.
        /// </summary>
        public static void SetVolume(AudioSource audioSource, float vol, float time, Action callback)
        {
            if (audioSource == null)
            {
                Debug.LogError("SetVolume : AudioSource is null");
                return;
            }

            if (audioDic.TryGetValue(audioSource, out Data data))
            {
                if (data != null)
                {
                    if (data.coroutine != null)
                    {
                        CoroutineMgr.StopCoroutine(data.coroutine);
                    }

                    // The interrupted fade's callback still runs, so a caller whose fade is cut
                    // short is still notified.
                    data.callback?.Invoke();
                }

                // Removed here so that the Add below cannot fail on a duplicate key when the
                // source is faded again.
                audioDic.Remove(audioSource);
            }

            if (data == null)
            {
                data = new Data();
            }

            if (time == 0)
            {
                audioSource.volume = vol;

                if (callback != null)
                    callback();
                return;
            }

            data.coroutine = CoroutineMgr.StartCoroutine(SetVolumeC(audioSource, vol, time, callback));
            data.callback = callback;
            audioDic.Add(audioSource, data);
        }

        /// <summary>
        /// Holds the running listener fade, or null when none is active.
        /// </summary>
        static Data gCor;

        public static void SetGlobalVolume(float vol, float time, Action callback)
        {
            if (gCor != null)
            {
                if (gCor.coroutine != null)
                {
                    CoroutineMgr.StopCoroutine(gCor.coroutine);
                }

                gCor.callback?.Invoke();

                gCor = null;
            }

            gCor = new Data();
            if (time == 0)
            {
                AudioListener.volume = vol;
                if (callback != null)
                    callback();
                return;
            }

            gCor.coroutine = CoroutineMgr.StartCoroutine(SetVolumeC(null, vol, time, callback));
            gCor.callback = callback;
        }

        static IEnumerator SetVolumeC(AudioSource audioSource, float vol, float time, Action callback)
        {
            if (audioSource == null)
            {
                float ti = 0f;
                float curVol = AudioListener.volume;
                float deltaVolume = vol - curVol;
                while (time > ti)
                {
                    yield return null;
                    // Steps linearly by deltaVolume/time per second. For example, fading 1.0 to
                    // 0.0 over 2 s lowers the volume by 0.5 per second, about 0.0083 per frame at
                    // 60 fps.
                    curVol += (deltaVolume / time) * Time.deltaTime;
                    curVol = Mathf.Clamp(curVol, 0f, 1f);
                    AudioListener.volume = curVol;
                    ti += Time.deltaTime;
                }
                // Snaps to the exact target, since the summed per-frame steps rarely land on it
                // precisely.
                AudioListener.volume = vol;
                gCor = null;
            }
            else
            {
                float ti = 0f;
                float curVol = audioSource.volume;
                float deltaVolume = vol - curVol;
                while (time > ti)
                {
                    yield return null;
                    curVol += (deltaVolume / time) * Time.deltaTime;
                    curVol = Mathf.Clamp(curVol, 0f, 1f);
                    audioSource.volume = curVol;
                    ti += Time.deltaTime;
                }
                audioSource.volume = vol;
                audioDic.Remove(audioSource);
            }

            callback?.Invoke();
        }
    }
}
