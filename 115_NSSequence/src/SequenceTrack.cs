/*
 * Typed base for tracks: it reports its keyframe type and forwards untyped keyframes to a typed
 * PlaykeyFrame overload that subclasses override. SequenceTrackAttribute marks track classes that
 * Sequence.CreateTrack may create more than once.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace NS_Sequence
{
    ///Track的基类
    public class SequenceTrack<KeyFrameType> : SequenceTrackBase
        where KeyFrameType:Track_KeyFrame
    {

        public override Type GetKeyFrameType()
        {
            return typeof(KeyFrameType);
        }

        public override void PlaykeyFrame(Track_KeyFrame key)
        {
           
            // A keyframe of another type arrives as null.
            PlaykeyFrame(key as KeyFrameType);
        }
        
        ///<summary>
        /// 播放一个keyFrame
        /// 心NS_Sequence.PlaykeyFrame(Track_KeyFrame)继承本方法可以在track内申明自己的关键帧
        /// 从中继承之后可以节点化关键帧
        ///</summary>
        public virtual void PlaykeyFrame(KeyFrameType key)
        {
        }
    }


    //sequencetrack增加自定义属性
    [AttributeUsage(AttributeTargets.Class)]
    public  class SequenceTrackAttribute :Attribute 
    {
        public bool EnableMultiple = false;
    }

}
