/*
 * Keyframe for role audio. guid, isLoop and ToSerializeName are written to XML, while Load fetches
 * the AudioClip by guid through the adapter's audio lookup. name and length read from the loaded
 * clip and return null and 0 without one. CB_LoadFinish fires on every path, including failed
 * loads, so completion is reported even when clip stays null.
 */
using NS_Sequence;
using System.Xml.Serialization;
using UnityEngine;


namespace SequenceExtension
{
    public class Track_KeyFrame_PlayRoleAudio : Track_KeyFrame
    {
        [DragInfo(bGuid = true)]
        public string guid;

        [XmlIgnore]
        [DragInfo(bObj = true)]
        public AudioClip clip;

        [ShowUI]
        public bool isLoop = false;

        [XmlIgnore]
        [DragInfo(bName = true)]
        public string name
        {
            get { if (clip == null) { Debug.LogError("视频文件为空"); return null; }
                // The first read with a clip present copies its name into ToSerializeName, so the
                // name is serialized with the key.
                if (ToSerializeName == null)
                {
                    ToSerializeName = clip.name;
                }
                return clip.name;
            }
        }

        [XmlIgnore]
        [DragInfo(bLength = true)]
        public float length { get { if (clip == null) { Debug.LogError("视频文件为空"); return 0; } return clip.length; } }

        public string ToSerializeName = null;

        public override void Load()
        {
            // A clip that is already set skips the adapter and reports completion at once.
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
        void LoadAudioFinish(object loadobj)
        {
            Debug.Log("载入结束");
            if (loadobj == null)
            {
                Debug.LogWarning("AudioLoad failed!");
                CB_LoadFinish?.Invoke(this);
                return;
            }

            clip = loadobj as AudioClip;
            // A result that is not an AudioClip leaves clip null with a warning; completion is
            // still reported below.
            if (clip == null)
            {
                Debug.LogWarning("AudioLoad failed!");
            }

            CB_LoadFinish?.Invoke(this);
        }
    }
}
