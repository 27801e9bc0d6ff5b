/*
 * Keyframe for the face animation track. Only guid and ToSerializeName are written to XML, and
 * Load fetches the AnimationClip by guid through the sequence adapter. animName and length read
 * from the loaded clip, so the key's frame span is 0 until the clip arrives. CB_LoadFinish fires
 * on every path, with animClip still null when nothing was returned.
 */
using NS_Sequence;
using System.Xml.Serialization;
using UnityEngine;

namespace SequenceExtension
{
    public class Track_KeyFrame_PlayMorphAnim : Track_KeyFrame
    {
        [DragInfo(bGuid = true)]
        public string guid;

        [XmlIgnore]
        [DragInfo(bObj = true)]
        public AnimationClip animClip;

        [XmlIgnore]
        [DragInfo(bName = true)]
        public string animName
        {
            get
            {
                if (animClip == null)
                {
                    Debug.LogError("视频文件为空");
                    return null;
                }
                // The first read with a clip present records its name into ToSerializeName, so the
                // name is saved with the key.
                if (ToSerializeName == null)
                {
                    ToSerializeName = animClip.name;
                }

                return animClip.name;
            }
        }

        [XmlIgnore]
        [DragInfo(bLength = true)]
        public float length { get
            {
                // A missing clip gives length 0, which the track turns into a span of zero frames.
                if (animClip == null) { Debug.LogError("视频文件为空"); return 0; }
                return animClip.length;
            }
        }

        public string ToSerializeName = null;

        public override void Load()
        {
            // A clip that is already set skips loading and reports completion at once.
            if (animClip == null)
            {
                Debug.Log("Track_KeyFrame_PlayMorphAnim begin Load:" + guid);
                SequenceControl.singleton.Adpter.GetAnimationResourceByGuid(guid, "Animation", LoadAnimationFinish);
            }
            else
            {
                CB_LoadFinish?.Invoke(this);
            }
        }

        void LoadAnimationFinish(object loadobj)
        {
            if (loadobj == null)
            {
                Debug.LogWarning("LoadMorphAnimationFinish but get nothing");
                CB_LoadFinish?.Invoke(this);
                return;
            }
            // A result that is not an AnimationClip casts to null, and completion is still
            // reported.
            animClip = loadobj as AnimationClip;
            CB_LoadFinish?.Invoke(this);
        }
    }
}
