/*
 * Keyframe for the body animation track. Only guid and ToSerializeName are written to XML, and
 * Load fetches the AnimationClip by guid through the sequence adapter. animName and length read
 * from the loaded clip, so the key spans 0 frames until it arrives. CB_LoadFinish fires on every
 * path, leaving animClip null when nothing was returned.
 */
using NS_Sequence;
using System.Xml.Serialization;
using UnityEngine;

namespace SequenceExtension
{
    public class Track_KeyFrame_PlayRoleAnimation : Track_KeyFrame
    {
        [DragInfo(bGuid = true)]
        public string guid;

        [XmlIgnore]
        [DragInfo(bObj = true)]
        public AnimationClip animClip;

        [XmlIgnore]
        [DragInfo(bName = true)]
        public string animName { get 
            { 
                if (animClip == null) 
                {
                    Debug.LogError("视频文件为空");
                    return null;
                }
                // The first read with a clip present copies its name into ToSerializeName, so it
                // is serialized with the key.
                if(ToSerializeName == null)
                {
                    ToSerializeName = animClip.name;
                }
                return animClip.name; 
            } 
        }    

         [XmlIgnore]
        [DragInfo(bLength = true)]
        public float length { get { if (animClip == null) { Debug.LogError("视频文件为空"); return 0; } return animClip.length; } }

        public string ToSerializeName = null;

        public override void Load()
        {
            // An already assigned clip skips the adapter and reports completion immediately.
            if (animClip == null)
            {
                Debug.Log("Track_KeyFrame_PlayAnimation begin Load:" + guid);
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
                Debug.LogWarning("LoadAnimationFinish but get nothing");
                CB_LoadFinish?.Invoke(this);
                return;
            }
            // A non-clip result casts to null; completion is reported either way.
            animClip = loadobj as AnimationClip;
            CB_LoadFinish?.Invoke(this);
        }
        
    }
}
