/*
 * Records, plays back and compresses key frames of a GameObject's world position. Playback and
 * scrubbing interpolate between keys and store the result as an offset from Owner.origionPosition
 * in the ChangeBase this track registers with its Owner in Init. Recording adds one key per frame,
 * and EndRecord puts the object back where recording began. MergeKeyframe drops keys that the
 * remaining keys reproduce within a tolerance.
 */
using System.Collections.Generic;
using System.Linq;
using NS_Sequence;
using System.Xml.Serialization;
using UnityEngine;
using Object = System.Object;

namespace SequenceExtension
{
    // Location主线，具有合并关键帧方法
    // 主线Track --- 关键帧差异
    public class SequenceTrack_Location : SequenceTrack<Track_KeyFrame_Vector3>
    {
        [XmlIgnore]
        private Vector3 BeginRecordPos; // 起始位置
        [XmlIgnore]
        private bool bRecord = false; // 是否在录制中
        public override void Init()
        {
            base.Init();
            InitChange();
        }
        private void InitChange()
        {
            // Starts at zero offset; later offsets are written to list_changes[0], which is this
            // entry when it is first in the list.
            list_changes.Add(new ChangeBase() { offset = Vector3.zero, mType = ManagerType.t_Location });
            list_changes.ForEach(x => { Owner.ChangeFindOwnManager(x); });
        }
        private void CaculateNewOffset(Vector3 currentPosition)
        {
            // E.g. origin (1,0,0) and position (3,2,0) give offset (2,2,0).
            list_changes[0].offset = currentPosition - Owner.origionPosition;
        }
        public void ChangeDataAdd(Vector3 a)
        {
            if (bAddNewKey == false) gObj.transform.position += a;
        }
        public void ChangeDataDes(Vector3 d)
        {
            if (bAddNewKey == false) gObj.transform.position -= d;
        }
        public Vector3 GetLerpLocation(int keyframeIndex, int frameCount)
        {
            // keyframeIndex must be at least 1 so that it and the previous key bracket frameCount.
            // E.g. keys at 10 (0,0,0) and 20 (10,0,0) with frame 15 give percent 0.5 and (5,0,0);
            // Vector3.Lerp clamps percent to [0,1].
            int last = keyframeIndex - 1;
            Track_KeyFrame_Vector3 keyLast = listKeyFrame[last] as Track_KeyFrame_Vector3;
            Track_KeyFrame_Vector3 keyNext = listKeyFrame[keyframeIndex] as Track_KeyFrame_Vector3;
            float percent = (1.0f * (frameCount - keyLast.keyframe)) / (keyNext.keyframe - keyLast.keyframe);
            return Vector3.Lerp(keyLast.data, keyNext.data, percent);
        }
        public override Track_KeyFrame GetFrameValue(int frame)
        {
            // -1 means there is no bracketing pair, so the base value is returned; otherwise a new
            // key carries the interpolated position.
            int keyIndex = GetLerpKeyIndex(frame);
            if( keyIndex == -1)
            {
                return base.GetFrameValue(frame);
            }
            Track_KeyFrame_Vector3 tkv = new Track_KeyFrame_Vector3();
            tkv.data = GetLerpLocation(keyIndex, frame);
            return tkv;
        }
        public override bool SampleFrame(int frame)
        {
            base.SampleFrame(frame);
            var keyFrame = GetFrameValue(frame) as Track_KeyFrame_Vector3;
            // A null value leaves the offset unchanged and reports false.
            if (keyFrame != null)
            {
                CaculateNewOffset(keyFrame.data);
                return true;
            }
            return false;
        }
        public override bool PlayFrame(int frameCount)
        {
            int keyIndex = GetNextPlayKeyIndex();
            // The bounds keep both keyIndex-1 and keyIndex valid for GetLerpLocation; the offset
            // is set before base playback runs.
            if( keyIndex > 0 && keyIndex < listKeyFrame.Count)
            {
                CaculateNewOffset(GetLerpLocation(keyIndex, frameCount));
            }
            return base.PlayFrame(frameCount);
        }
        public override void PlaykeyFrame(Track_KeyFrame_Vector3 key)
        {
            base.PlaykeyFrame(key);
            CaculateNewOffset(key.data);
        }
        // 合并关键帧，用来压缩数据
        public override void MergeKeyframe(int begin = 0, float Tolerance = 0.01f)
        {
            // Keys up to and including the one GetFirstKeyIndex returns for begin stay untouched;
            // the keys after it are taken out, thinned and appended back. A search result of -1,
            // or fewer than two following keys, leaves the list as is.
            int firstIndex = GetFirstKeyIndex(begin) + 1;
            // 避免list为空
            if (firstIndex == 0) return;

            if (listKeyFrame.Count - firstIndex <= 1) return;

            int lastKey = listKeyFrame[listKeyFrame.Count - 1].keyframe;
            List<Track_KeyFrame_Vector3> removeList = new List<Track_KeyFrame_Vector3>();
            for (int i = firstIndex; i < listKeyFrame.Count; i++)
            {
                removeList.Add(listKeyFrame[i] as Track_KeyFrame_Vector3);
            }
            // 删除摘出来的那部分
            listKeyFrame.RemoveRange(firstIndex, listKeyFrame.Count - firstIndex);
            for (int i = 0; i < removeList.Count; i++)
            {
                var item = removeList[i];
                // Reaching the last frame ends the loop, so the final key always survives.
                if (item.keyframe == lastKey)
                {
                    break;
                }
                // Each key is taken out and predicted by Eval from the keys still in removeList. A
                // miss larger than Tolerance puts it back in frame order and the loop moves on;
                // otherwise it stays out and i-- tests the key that shifted into i. E.g. frames
                // 1,2,3 with x = 1,2,3: frame 1 is extrapolated from 2 and 3 as 1 and dropped,
                // then frame 2 is predicted from frame 3 alone as 3 and kept.
                removeList.RemoveAt(i);

                // 计算插入里面能否通过计算出的Eval计算出来
                Vector3 _eval = Eval(item.keyframe, ref removeList);
                if (Vector3.Distance(item.data, _eval) > Tolerance)
                {
                    int index = 0;
                    for (index = 0; index < removeList.Count; index++)
                    {
                        if (item.keyframe <= removeList[index].keyframe)
                        {
                            break;
                        }
                    }
                    removeList.Insert(index, item);
                }
                else
                    i--;
            }

            foreach (var var in removeList)
            {
                listKeyFrame.Add(var);
            }
        }
        // 合并步骤
        private Vector3 Eval(int frame, ref List<Track_KeyFrame_Vector3> MergeList)
        {
            // With MergeList in ascending frame order, a frame at or before the first key is
            // extrapolated along the first two keys, a frame inside the range is interpolated
            // between the bracketing pair, and a frame at or past the last key is extrapolated
            // along the last two. A single key is returned as is, and two keys on one frame give a
            // key's value rather than dividing by zero.
            int count = MergeList.Count;
            Vector3 _result = Vector3.zero;
            if(count == 0)
            {
                // 理论上这种可能不存在，万一呢？
                return _result;
            }
            if (count < 2 || frame <= MergeList[0].keyframe)
            {
                if (count < 2)
                {
                    _result = MergeList[0].data;
                }
                else
                {
                    int frame_offset = MergeList[1].keyframe - MergeList[0].keyframe;
                    if (frame_offset == 0)
                    {
                        _result = MergeList[0].data;
                    }
                    else
                    {
                        Vector3 _toolVec = MergeList[1].data - MergeList[0].data;
                        _result = _toolVec / frame_offset * ((float)frame - MergeList[0].keyframe) + MergeList[0].data;
                    }
                }
            }
            else if (frame < MergeList[count - 1].keyframe)
            {
                int _left = 1;
                int _right = count - 1;
                int _middle = _right - _left;
                // Finds the lowest index in [1, count-1] whose keyframe exceeds frame; e.g. frames
                // 0,10,20,30 and frame 15 end with _left = 2 and _t = 0.5.
                while (_middle > 0)
                {
                    int _mid = _middle / 2;
                    int _mid_index = _left + _mid;
                    if (frame >= MergeList[_mid_index].keyframe)
                    {
                        _left = _mid_index + 1;
                        _middle -= (_mid + 1);
                    }
                    else
                    {
                        _middle = _mid;
                    }
                }
                int _last = _left;
                int _lastDis = MergeList[_last].keyframe - MergeList[_last - 1].keyframe;
                if (_lastDis == 0)
                {
                    _result = MergeList[_last - 1].data;
                }
                else
                {
                    float _t = (float)(frame - MergeList[_last - 1].keyframe) / _lastDis;
                    _result = Vector3.Lerp(MergeList[_last - 1].data, MergeList[_last].data, _t);
                }
            }
            else
            {
                // _last is negative for ascending keys, so _toolVec / _last is the last pair's
                // slope; e.g. keys 20:(2,0,0) and 30:(3,0,0) at frame 40 give (4,0,0).
                int _last = MergeList[count - 2].keyframe - MergeList[count - 1].keyframe;
                if (_last == 0)
                {
                    _result = MergeList[count - 1].data;
                }
                else
                {
                    Vector3 _toolVec = MergeList[count - 2].data - MergeList[count - 1].data;
                    _result = _toolVec / _last * ((float)frame - MergeList[count - 1].keyframe) + MergeList[count - 1].data;
                }
            }
            return _result;
        }

        public override void BeginRecord(int beginframe)
        {
            base.BeginRecord(beginframe);
            bRecord = true;
            Track_KeyFrame_Vector3 tkv = new Track_KeyFrame_Vector3();
            tkv.data = gObj.transform.position;
            tkv.keyframe = beginframe;
            BeginRecordPos = gObj.transform.position;
            // CorrectAddData gets the raw position with the location type; the key keeps the raw
            // world position.
            Owner.CorrectAddData(this, tkv.data, ManagerType.t_Location); // 校正修改该track的offset
            AddKeyFrame(tkv);
        }
        public override void RecordOneFrame(int frame)
        {
            base.RecordOneFrame(frame);
            // recordOneFrame中只添加关键帧,track不添加,并且对变化进行校正
            Track_KeyFrame_Vector3 tkv = new Track_KeyFrame_Vector3();
            tkv.data = gObj.transform.position;
            tkv.keyframe = frame;
            Owner.CorrectAddData(this, tkv.data, ManagerType.t_Location); // 校正
            AddKeyFrame(tkv);
        }
        public override void EndRecord(int EndFrame, float Tolerance = 0.01f)
        {
            bRecord = false;
            base.EndRecord(EndFrame, Tolerance);

            // Restored after base.EndRecord, so recording leaves the object where it started.
            gObj.transform.position = BeginRecordPos;
        }
        public override Track_KeyFrame GetDefaultKeyData()
        {
            var newData = new Track_KeyFrame_Vector3();
            // The default takes Owner.gObj's position, not this track's gObj.
            newData.data = Owner.gObj.transform.position;
            return newData;
        }
        public override Track_KeyFrame GetValueToSet()
        {
            var newData = new Track_KeyFrame_Vector3();
            newData.data = gObj.transform.position;
            // The cast needs CorrectAddData to return a boxed Vector3 for t_Location, or it throws
            // InvalidCastException.
            newData.data = (Vector3)Owner.CorrectAddData( this , newData.data , ManagerType.t_Location);
            return newData;
        }
        public override void SetBlenderWight(float percent)
        {
            base.SetBlenderWight(percent);
        }

        public override void AddNewValue(Object newValue)
        {
            base.AddNewValue(newValue);
            CaculateNewOffset((Vector3)newValue);
        }
        public override void UIInputChangeValue(Object newValue)
        {
            base.UIInputChangeValue(newValue);
            // Same formula as CaculateNewOffset, applied to the value typed in the UI; newValue
            // must be a boxed Vector3.
            list_changes[0].offset = (Vector3)newValue - Owner.origionPosition;
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
