/*
 * Key frame that refers to an animation clip by guid and loads the clip on demand. Load asks the
 * adapter for the clip only when animClip is null, and otherwise reports completion at once. The
 * load callback stores the result and signals CB_LoadFinish even when nothing came back.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace NS_Sequence
{
    public class Track_KeyFrame_Test2 : Track_KeyFrame
    {
        // 资源名称，使用编辑器批量读取的内容时使用
        [DragInfo(bGuid = true)]//拖拽内容标记为guid
        public string guid;
        [XmlIgnore][DragInfo(bObj = true)]
        public AnimationClip animClip;
        [XmlIgnore][DragInfo(bName = true)]//拖拽内容设置为，抖落来的Clip的一个string类型的Name的字段
        public string animName { get { return animClip.name; } }
        [XmlIgnore][DragInfo(bLength = true)]
        public float length { get { return animClip.length; } }

        public override void Load()
        {
            if (animClip == null)
            {
                SequenceControl.singleton.Adpter.GetAnimationResourceByGuid(guid, "Animation", LoadAnimationFinish);
            }
            else if ( CB_LoadFinish != null)
                CB_LoadFinish(this);
        }

        private void LoadAnimationFinish(object loadobj)
        {
            if (loadobj == null)
            {
                Debug.LogWarning("LoadAnimationFinish but get nothing");
                if( CB_LoadFinish != null)
                    CB_LoadFinish(this);
                return;
            }
            animClip = loadobj as AnimationClip;
            if (CB_LoadFinish != null)
                CB_LoadFinish(this);
        }
    }
}
