/*
 * Keyframe data for an audio track: a serialized guid and loop flag, plus a runtime AudioClip that
 * XML serialization skips. Load resolves a missing clip by guid through the sequence adapter.
 * LoadAudioFinish invokes CB_LoadFinish on every outcome. The name and length properties read from
 * the clip and log an error, returning null or 0, when it is absent.
 */
using System.Timers;
using System.Xml.Serialization;
using UnityEngine;
using NS_Sequence;

namespace SequenceExtension
{
    /// <summary>
    /// 音频主片段  带数据
    /// </summary>
    public class Track_KeyFrame_PlayAudio : Track_KeyFrame
    {
        [DragInfo(bGuid = true)]
        public string guid;

        [XmlIgnore]
        [DragInfo(bObj = true)]
        public AudioClip clip;

        [ShowUI]
        public bool isLoop;

        /// <summary>
        /// Filled from the clip's name the first time name is read, which gives the XML output a
        /// name even though clip itself is not serialized.
        /// </summary>
        public string ToSerializeName;

        [XmlIgnore]
        [DragInfo(bName = true)]
        public string name
        {
            get
            {
                if (clip == null)
                {
                    Debug.LogError("音频文件为空");
                    return null;
                }
                if (ToSerializeName == null)
                {
                    ToSerializeName = clip.name;
                }
                return clip.name;
            }
        }

        [XmlIgnore]
        [DragInfo(bLength = true)]
        public float length
        {
            get
            {
                if (clip == null)
                {
                    Debug.LogError("音频文件为空");
                    return 0;
                }
                return clip.length;
            }
        }

        public override void Load()
        {
            // Marked as media whether or not a load is needed.
            isMedia = true;
            if (clip == null)
            {
                Debug.Log("开始载入音频：" + guid);
                SequenceControl.singleton.Adpter.GetAudioResourceByGuid(guid, "Audio", LoadAudioFinish);
            }
            else
            {
                CB_LoadFinish?.Invoke(this);
            }
        }

        private void LoadAudioFinish(object loadobj)
        {
            Debug.Log("载入结束");
            if (loadobj == null)
            {
                Debug.LogWarning("AudioLoad failed!");
                CB_LoadFinish?.Invoke(this);
                return;
            }

            // A result that is not an AudioClip leaves clip null, and the finish notification
            // still follows.
            clip = loadobj as AudioClip;
            if (clip == null)
            {
                Debug.LogWarning("AudioLoad failed!");
            }
            CB_LoadFinish?.Invoke(this);
        }

    }
}
