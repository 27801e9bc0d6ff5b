/*
 * Drives a GameObject's active flag from key frames by passing each key's bHide to SetActive,
 * during playback in PlaykeyFrame and while scrubbing in SampleFrame. Only a key placed exactly on
 * a frame changes the state. The flag seen at Init is restored on Destroy.
 */
using NS_Sequence;
using System.Xml.Serialization;
using UnityEngine;

namespace SequenceExtension
{
    // active勾选事件Track
    public class SequenceTrack_Hide : SequenceTrack<Track_KeyFrame_Hide>
    {
        [XmlIgnore]
        public bool defualtactive;
        public override void Init()
        {
            base.Init();
            gObjactivestate = gObj.activeSelf;
            // Kept so the state from before the sequence is known; Destroy restores the object to
            // it.
            defualtactive = gObj.activeSelf;
        }
        public override void AddKeyFrame(Track_KeyFrame key)
        {
            base.AddKeyFrame(key);
        }
        public override Track_KeyFrame GetFrameValue(int frame)
        {
            int keyIndex = GetLerpKeyIndex(frame);
            if( keyIndex == -1)
            {
                return base.GetFrameValue(frame);
            }
            // There is no interpolation between keys: GetIsOn matches only a key on this exact
            // frame, so with keys at 10 and 20 both false, frame 15 reads as true.
            Track_KeyFrame_Hide tkh = new Track_KeyFrame_Hide();
            tkh.bHide = GetIsOn(frame);
            return tkh;
        }
        public override Track_KeyFrame GetDefaultKeyData()
        {
            var keydat = new Track_KeyFrame_Hide();
            keydat.bHide = true;
            return keydat;
        }
        /// <summary>
        /// Linear scan; if several keys share the frame, the first one whose keyframe equals frame
        /// wins, and no match yields true, the same value GetDefaultKeyData uses.
        /// </summary>
        public bool GetIsOn(int frame)
        {
            foreach(var var in listKeyFrame)
            {
                if( var.keyframe == frame)
                {
                    var item = var as Track_KeyFrame_Hide;
                    return item.bHide;
                }
            }
            return true;
        }
        public override bool PlayFrame(int frameCount)
        {
            int keyIndex = GetNextPlayKeyIndex();
            return base.PlayFrame(frameCount);
        }
        public override void PlaykeyFrame(Track_KeyFrame_Hide key)
        {
            base.PlaykeyFrame(key);
            // Both branches pass bHide to SetActive unchanged, so true leaves the object active;
            // only the logged text differs.
            if( key.bHide)
            {
                Debug.Log("隐藏起来了,keyFrame = " + key.keyframe);
                gObj.SetActive(key.bHide);
            }
            else
            {
                Debug.Log("又出现了,keyFrame = " + key.keyframe);
                gObj.SetActive(key.bHide);
            }
        }
        public override bool SampleFrame(int frame)
        {
            // 正在处理isUndo
            if (SequenceControl.singleton.isUndo) // 撤销的时候不要改变这个关键帧
            {
                return false;
            }
            base.SampleFrame(frame);
            var data = GetFrameValue(frame) as Track_KeyFrame_Hide;
            // Only a key lying exactly on frame changes the object and returns true; between keys
            // the active state stays as last set and false is returned.
            var keyitem = listKeyFrame.Find(t => t.keyframe == frame) as Track_KeyFrame_Hide;
            if (keyitem != null)
            {
                var track = Owner.listTrack.Find(t => t == this) as SequenceTrack_Hide;
                gObj.SetActive(keyitem.bHide);
                return true;
            }
            return false;
        }
        public override void Destroy()
        {
            // 要将active勾选放回去
            base.Destroy();
            // The object may already be destroyed with the scene, so check before restoring it.
            if( gObj != null)
            {
                gObj.SetActive(defualtactive);
            }
        }
    }
}
