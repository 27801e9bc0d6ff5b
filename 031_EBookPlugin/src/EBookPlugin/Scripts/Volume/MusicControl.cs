/*
 * A single, eagerly created controller, reached through GetInstance, that sets and reads the
 * volume and mute state of one AudioSource assigned by callers. Every method logs an error and
 * does nothing while no AudioSource has been assigned; the volume getter returns 0 in that case.
 */
using UnityEngine;

namespace EBookPlugin.Scripts.Volume
{
    /// <summary>
    /// 控制音量类,
    /// </summary>
    public class MusicControl
    {
        private static MusicControl instance = new MusicControl();
        private MusicControl() { }
        public static MusicControl GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Assigned from outside, and each method below checks it before use.
        /// </summary>
        public AudioSource mAudioSource
        {
            get;
            set;
        }

        /// <summary>
        /// 设置声音大小
        /// </summary>
        /// <param name="mValue"></param>
        public void SetMusicVolume(float mValue)
        {
            if (mAudioSource == null)
            {
                Debug.LogError("AudioSource is null,so setting music volume fails!");
                return;
            }
            // The value is passed to AudioSource.volume unchanged, and Unity keeps that volume
            // within 0 to 1.
            mAudioSource.volume = mValue;
        }
        /// <summary>
        /// 获取声音大小
        /// </summary>
        /// <returns></returns>
        public float GetMusicVolume()
        {
            if (mAudioSource == null)
            {
                Debug.LogError("AudioSource is null,so getting music volume fails!");
                // Because 0 is also a real volume, a caller cannot tell a missing source from
                // silence by this result.
                return 0;
            }
            return mAudioSource.volume;
        }

        /// <summary>
        /// 静音
        /// </summary>
        /// <param name="flag"></param>
        public void SetMusicMute(bool flag)
        {
            if (mAudioSource == null)
            {
                Debug.LogError("AudioSource is null,so getting music mute fails!");
                return;
            }
            mAudioSource.mute = flag;
        }
    }
}
