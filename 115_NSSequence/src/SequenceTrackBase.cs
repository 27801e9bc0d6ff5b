/*
 * Holds a track's keyframes in a list kept sorted by frame number, and provides the shared logic
 * that concrete track subclasses build on. Load hands every key a completion callback and fires
 * delTrackLoadFinish once all of them have reported back. Playback runs BeginPlay to place
 * nextKeyIndex, then PlayFrame to step through the keys frame by frame, while PlayVirtualFrame
 * jumps straight to any single key. Recording stores its start frame in BeginRecord and hands it
 * to the virtual MergeKeyframe in EndRecord. The GetKeyFrameType and PlaykeyFrame hooks do nothing
 * here and are filled in by subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

namespace NS_Sequence
{
    public enum Style
    {
        normal,
        Dropdown,
        inputfield,
        LoopCreate,
        TimeLine,
        // Styles the keyframes of 066 and 059 ask for; ES_Dropdown is 116's name for Dropdown.
        eObjectField,
        DropDownItemSeperate,
        ES_Dropdown = Dropdown,
    }

    /// <summary>
    /// Holds inclusive indexes into listKeyFrame for one run of keys on consecutive frames, as
    /// built by GetMergeInfoList.
    /// </summary>
    public struct MergeInfo
    {
        public int beginIndex;
        public int endIndex;
    }

    public class SequenceTrackBase
    {
        /// <summary>
        /// Gives the runtime subclass name, which is the same name SequenceTrackFactory.CreateTrack
        /// looks up. As a read-only property it is not written by XmlSerializer.
        /// </summary>
        public string type { get { return this.GetType().Name; } }
        //存储的帧时间
        public List<Track_KeyFrame> listKeyFrame = new List<Track_KeyFrame>();

        //track是否有效激活
        public bool gObjactivestate = false;

        //运行时使用的可以修改的变量
        [XmlIgnoreAttribute]
        private int nextKeyIndex = 0;
        /// <summary>
        /// Set by BeginRecord and cleared by EndRecord, so a second BeginRecord cannot move
        /// beginRecordFrame while a recording is running.
        /// </summary>
        [XmlIgnoreAttribute]
        private bool bRecording = false;
        protected float BlenderWight = 1;

        //track是否初始化完成
        [XmlIgnoreAttribute]
        public bool bInit = false;

        public delegate void TrackLoadFinish();
        [XmlIgnoreAttribute]
        public TrackLoadFinish delTrackLoadFinish;

        [XmlIgnoreAttribute]
        public Action cb_trackRefresh = null;
        [XmlIgnoreAttribute]
        public Sequence Owner;
        [XmlIgnoreAttribute]
        public GameObject gObj;

        public delegate void OnAddKeyFrame(Track_KeyFrame key);
        [XmlIgnoreAttribute]
        public OnAddKeyFrame cb_OnAddKeyFrame;

        public delegate void OnHandleVirtualFrame(int frame);
        [XmlIgnoreAttribute]
        public OnHandleVirtualFrame cb_SampleVirtualFrame = null;
        [XmlIgnoreAttribute]
        public OnHandleVirtualFrame cb_PlayVirtualFrame = null;

        [XmlIgnoreAttribute]
        public List<ChangeBase> list_changes = new List<ChangeBase>();

        /// <summary>
        /// Counts the key loads still outstanding; LoadFinish decrements it and fires
        /// delTrackLoadFinish when it reaches zero.
        /// </summary>
        [XmlIgnoreAttribute]
        private int LoadOverCount;

        [XmlIgnoreAttribute]
        private const int prefixLen=14;
        [XmlIgnoreAttribute]
        private int beginRecordFrame;//开始录制的帧号

        [XmlIgnoreAttribute]
        public bool bAddNewKey = false;
       
        #region track基类
        

        public SequenceTrackBase()
        {

        }

        public virtual void Load()
        {
            nextKeyIndex = 0;
            // One pending load per key; each key's Load is expected to call LoadFinish once
            // through CB_LoadFinish.
            LoadOverCount = this.listKeyFrame.Count;
            if(LoadOverCount==0)
            {
                // With no keys, the count is set to one and LoadFinish is called directly, so the
                // count still falls to zero and delTrackLoadFinish still fires.
                LoadOverCount = 1;

                LoadFinish(null);
            }
            else
            {
                foreach (Track_KeyFrame key in this.listKeyFrame)
                {
                    // The track and callback are assigned before Load, because a key that
                    // completes synchronously calls back straight away.
                    key.track = this;
                    key.CB_LoadFinish = LoadFinish;
                    key.Load();
                }
            }
        }

        public void LoadFinish (Track_KeyFrame track)
        {
            if(cb_trackRefresh!=null)
            {
                // The refresh callback runs once per finished key, not only after the last one.
                cb_trackRefresh();
            }

            LoadOverCount--;
            if(LoadOverCount==0)
            {
                if(delTrackLoadFinish!=null)
                {
                    delTrackLoadFinish();
                }
            }
        }

        public virtual void Init()
        {

        }
        
        public virtual void OnUpdate(double DeltaTime)
        {
        }

        public virtual void Destroy()
        {
            // Clears this track's references in Owner's change managers, so Owner must be set
            // before Destroy is called.
            this.ClearChange();
            listKeyFrame.ForEach((x) =>
            {
                x.Destroy();
            });
            listKeyFrame.Clear();
        }

        private void ClearChange()
        {
            OnClearChangeManagerRef();
        }

        private void OnClearChangeManagerRef()
        {
            this.Owner.ClearChangeManagerRef(this);
        }
        
        public virtual void Serialze(System.Xml.XmlElement node)
        {
        }

        public void UnSerialze(System.Xml.XmlElement node)
        {
        }
        #endregion

        #region 关键帧操作

        public Track_KeyFrame CreateKeyFrame()
        {
			// The base GetKeyFrameType returns null, so this only works on subclasses that
			// override it; the factory builds the key from that type's simple name.
			Track_KeyFrame key = KeyFrameFactory.CreateKeyFrame(this.GetKeyFrameType().Name);
			key.track = this;
			return key;
		}

		public virtual void AddKeyFrame(Track_KeyFrame key)
		{
			// Any existing key on the same frame is dropped first, so each frame holds at most one
			// key.
			RemoveKeyFrame(key.keyframe);
			int insertIndex = this.listKeyFrame.Count;
			// Inserts before the first key with a larger frame, which keeps the list sorted.
			// Example: frames [0,5,10] plus 7 gives insertIndex 2 and [0,5,7,10]; plus 12 appends.
			for(int i=0;i<this.listKeyFrame.Count;i++)
			{
					if(key.keyframe<this.listKeyFrame[i].keyframe)
					{
				insertIndex = i;
				break;
			}
			}
			this.listKeyFrame.Insert(insertIndex, key);
            if(cb_OnAddKeyFrame!=null)
                this.cb_OnAddKeyFrame(key);
        }

        public virtual void RemoveKeyFrame(int keyframe)
        {
			//遍历关键帧链表
			for(int i=0;i<this.listKeyFrame.Count;i++)
			{
				if (this.listKeyFrame[i].keyframe == keyframe)
				{
					// Only the first match is removed; with AddKeyFrame's rule there is never a
					// second one.
					this.listKeyFrame.RemoveAt(i);
					return;
				}
			}
            
        }

        public virtual void RemoveKeyFrames(List<int> keyframes)
        {
            if (keyframes == null) return;
            if (keyframes.Count == 0) return;
            // Sorts the caller's list in place. The two lists are then walked from their ends,
            // which relies on listKeyFrame being sorted ascending.
            keyframes.Sort();

            int keyframeindex = keyframes.Count - 1;
            for (int i = this.listKeyFrame.Count - 1; i >= 0; --i)
            {
                // Stops once every requested frame has been matched. Requested frames with no key
                // are skipped so that smaller frames can still be matched.
                while (keyframeindex >= 0 && keyframes[keyframeindex] > this.listKeyFrame[i].keyframe)
                    keyframeindex--;
                if (keyframeindex < 0) return;

                // Example: keys [2,4,6] with request [3,6]. Key 6 matches and is removed; key 4
                // does not match 3; at key 2 the request index passes below zero and the loop
                // returns, leaving [2,4].
                if (this.listKeyFrame[i].keyframe == keyframes[keyframeindex])
                {
                    this.listKeyFrame.RemoveAt(i);
                    keyframeindex--;
                }
            }
        }

        public virtual void MoveFrames(List<int> keyframes,int offset)
        {
            if (keyframes == null) return;
            if (keyframes.Count == 0) return;
            keyframes.Sort();

            List<int> newkeyframes = new List<int>();
            for(int i=0;i< keyframes.Count;i++)
            {
                newkeyframes.Add(keyframes[i] + offset);
            }

            // Clears keys sitting on target frames that are not themselves being moved, so the
            // moved keys do not collide with stationary ones. Targets that are also source frames
            // are kept, since those keys are moving out.
            RemoveKeyFrames(newkeyframes.Except(keyframes).ToList());
            int curKeyIndex = 0;
            // Both lists are ascending, so the sorted source frames are matched to keys in a
            // single forward pass.
            for (int i = 0; i < this.listKeyFrame.Count; i++)
            {
                if (curKeyIndex >= keyframes.Count()) break;
                if (keyframes[curKeyIndex] == this.listKeyFrame[i].keyframe)
                {
                    // Keys are renamed in place; listKeyFrame is re-sorted by frame afterwards.
                    this.listKeyFrame[i].keyframe = newkeyframes[curKeyIndex];
                    curKeyIndex++;
                }
            }
            // Example: keys [1,2,5] with source [1,2] and offset +1 give targets [2,3]. Frame 3 is
            // cleared (it has no key), keys 1 and 2 become 2 and 3, and the sort gives [2,3,5]. A
            // negative offset can put keys out of order before this sort.
            this.listKeyFrame.Sort((a, b) => a.keyframe.CompareTo(b.keyframe));
        }

        public virtual int GetKeyFrameIndex(int frame)
        {
            for (int i = 0; i < listKeyFrame.Count; ++i)
            {
                if (listKeyFrame[i].keyframe == frame)
                {
                    return i;
                }
            }
            return -1;
        }

        public virtual Track_KeyFrame GetFrameValue(int frame)
        {
            return this.GetKeyFrame(frame);
        }

        public Track_KeyFrame GetKeyFrame(int frame)
        {
            foreach (Track_KeyFrame key in this.listKeyFrame)
            {
                if (key.keyframe == frame)
                    return key;
            }
            return null;
        }

        public int GetNextPlayKeyIndex()
        {
            return this.nextKeyIndex;
        }
        #endregion

        #region 播放相关函数

        public virtual bool PlayFrame(int frameCount)
        {
            // The virtual-frame callback runs on every call, even when no key is left to play.
            if(cb_PlayVirtualFrame!=null)
                cb_PlayVirtualFrame(frameCount);

            // Returns false once every key has been played, or when there are none.
            if (listKeyFrame.Count == 0 || this.nextKeyIndex >= this.listKeyFrame.Count)
                return false;
            // A key plays only when the frame number equals its frame exactly, and only then does
            // the index advance. Callers therefore need BeginPlay first, followed by every frame
            // in ascending order.
            if (frameCount == this.listKeyFrame[this.nextKeyIndex].keyframe)
            {
                this.PlaykeyFrame(listKeyFrame[this.nextKeyIndex]);
                this.nextKeyIndex++;
            }
            return true;
        }

        public virtual void PlayVirtualFrame(int frame)
        {
            // Searches the whole list and does not touch nextKeyIndex, so it can play any frame
            // out of order.
            var key = this.listKeyFrame.Find((t) => { return t.keyframe == frame; });
            if (key == null)
                return;
            this.PlaykeyFrame(key);
        }

        public virtual void PlaykeyFrame(Track_KeyFrame key)
        {

        }

        public virtual void BeginPlay(int beginframe)
        {
            // Defaults to Count so that PlayFrame returns false when no key lies at or after
            // beginframe. Example: keys [0,10,20] with begin 5 give index 1.
            this.nextKeyIndex = this.listKeyFrame.Count;
            for (int i = 0; i < this.listKeyFrame.Count; i++)
            {
                if (beginframe <= this.listKeyFrame[i].keyframe)
                {
                    this.nextKeyIndex = i;
                    break;
                }
            }
        }

        //获取插值的起始帧
        public int GetLerpKeyIndex(int frame)
        {
            // Returns the index of the key that ends the segment holding frame, so the segment
            // runs from index-1 to index. Example: keys [0,10,20] give 1 for frame 5 and 2 for
            // frame 10. Frame 20 or later gives -1, as do fewer than two keys or a frame before
            // the first key.
            if (this.listKeyFrame.Count < 2 || frame < this.listKeyFrame[0].keyframe)
            {
                return -1;
            }
            else
            {
                for (int i = 1; i < this.listKeyFrame.Count; i++)
                {
                    if (frame >= this.listKeyFrame[i-1].keyframe && frame < this.listKeyFrame[i].keyframe)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }
        #endregion

        #region 采样相关

        //获取begin之后的第一个关键帧
        public int GetFirstKeyIndex(int begin)
        {
            // Same search as BeginPlay, except it returns -1 instead of Count when no key is at or
            // after begin.
            for (int i = 0; i < this.listKeyFrame.Count; i++)
            {
                if (begin <= this.listKeyFrame[i].keyframe)
                {
                    return i;
                }
            }
            return -1;
        }

        //采样已设置过的到现实世界
        public virtual bool SampleFrame(int frame)
        {
            // The base only forwards to the callback and reports false; subclasses return their
            // own result.
            if (cb_SampleVirtualFrame != null) cb_SampleVirtualFrame(frame);
            return false;
        }

        //获取需要合并的合并关键帧区间
        public List<MergeInfo> GetMergeInfoList(int begin)
        {
            //1.寻找需要的区间
            int firstKeyIndex = GetFirstKeyIndex(begin);
            // Returns null when no key is at or after begin; otherwise it returns a list, which
            // may be empty.
            if (firstKeyIndex == -1) return null;
            Track_KeyFrame curFrame = listKeyFrame[firstKeyIndex];
            int firstIndex = firstKeyIndex;
            int lastIndex = firstKeyIndex;
            int lastKeyframe = curFrame.keyframe;
            List<MergeInfo> mergeInfoList = new List<MergeInfo>();

            for (int i = firstKeyIndex + 1; i < listKeyFrame.Count; i++)
            {
                Track_KeyFrame nextFrame = listKeyFrame[i];

                // Extends the current run while each following key is exactly one frame after the
                // last.
                if (nextFrame.keyframe == (lastKeyframe+1))
                {
                    lastIndex = i;
                    lastKeyframe++;
                }
                else
                {
                    // Only runs of three or more keys are kept. Example: frames [3,4,5,6,9,10]
                    // give one entry for indexes 0..3, and the two-key run 9..10 is dropped.
                    if (lastIndex - firstIndex > 1)
                    {
                        mergeInfoList.Add(new MergeInfo() { beginIndex = firstIndex, endIndex = lastIndex});
                    }
                    firstIndex = i;
                    lastIndex = i;
                    lastKeyframe = nextFrame.keyframe;
                }
            }//end for listKeyFrame

            // Closes the run still open when the loop ends.
            if (lastIndex - firstIndex > 1)
            {
                mergeInfoList.Add(new MergeInfo() { beginIndex = firstIndex, endIndex = lastIndex });
            }

            foreach(MergeInfo info in mergeInfoList)
            {
                Debug.Log("Merge:"+ listKeyFrame[info.beginIndex].keyframe + " _" + listKeyFrame[info.endIndex].keyframe);
            }
            return mergeInfoList;
        }

        //将begin之后的所有曲线进行合并
        public virtual void MergeKeyframe(int begin = 0,float Tolerance = 0.01f)
        {
        }
        #endregion

        #region 录制
        public virtual void Stop()
        {

        }

        public virtual void Pause()
        {

        }

        public RecordController GetRecordController()
        {
            return Owner.rcController;
        }
        public virtual void BeginRecord(int beginframe)
        {
            // Ignored while already recording, so the first start frame is kept.
            if (this.bRecording == true) return;

            this.bRecording = true;
            beginRecordFrame = beginframe;
        }

        public virtual void RecordOneFrame(int frame)
        {
        }

        public virtual void EndRecord(int EndFrame, float Tolerance = 0.01f)
        {
            if (bRecording == true)
            {
                // Merges everything from the recording's start frame onwards. EndFrame itself is
                // not used by the base.
                MergeKeyframe(beginRecordFrame, Tolerance);
                bRecording = false;
            }
        }
        #endregion

        #region GUI内容
        //track基类返回null
        public virtual Type GetKeyFrameType()
        {
            return null;
        }

        //track基类返回null
        public virtual Track_KeyFrame GetDefaultKeyData()
        {
            return null;
        }
        
        //子类重写
        public virtual Track_KeyFrame GetValueToSet()
        {
            return null;
        }

        public virtual void SetBlenderWight(float percent)
        {
            // Stores the weight in BlenderWight for subclasses to read.
            BlenderWight = percent;
        }
        public virtual void AddNewValue(object newValue)
        {
            if(bAddNewKey)
            {
                bAddNewKey = false;
            }          
        }

        public virtual void UIInputChangeValue(object newValue)
        {
            // Runs once per new key: the flag is cleared before the owner is asked to refresh all
            // its changes.
            if (bAddNewKey)
            {
                bAddNewKey = false;
                this.Owner.RefreshAllChanges(new bool[] { true, true, true });
            }
        }
        #endregion

        //查找是否有相同的track在场景上，添加track时副本列表时使用
        public virtual bool TrackCheck(GameObject go)
        {
            return true;
        }

        //任意track添加完一帧（一个关键帧）时调用
        public virtual void OnAddOneFrameFinish(int FrameValue)
        {

        }
    }
}
