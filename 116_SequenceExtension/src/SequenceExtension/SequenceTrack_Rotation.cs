/*
 * Records, plays back and compresses key frames of a GameObject's world rotation, in the same
 * shape as the location track. Playback and scrubbing interpolate between keys and store the
 * result relative to Owner.origionRotation in the ChangeBase registered with the Owner in Init.
 * Recording adds one key per frame, and EndRecord restores the rotation held before recording.
 * MergeKeyframe removes keys that the remaining keys reproduce within a tolerance measured on
 * Euler angles.
 */
using System.Collections.Generic;
using System.Linq;
using NS_Sequence;
using System.Xml.Serialization;
using UnityEngine;
using Object = System.Object;

namespace SequenceExtension
{
    // Rotation主线，具有合并关键帧方法
    // 主线Track --- 关键帧差异
    public class SequenceTrack_Rotation : SequenceTrack<Track_KeyFrame_Rotation>
    {
        [XmlIgnore]
        private Quaternion BeginRecordRot; // 起始位置
        public override void Init()
        {
            base.Init();
            InitChange();
        }
        private void InitChange()
        {
            // An identity offset means no change from the origin rotation until a key is sampled,
            // played or entered.
            list_changes.Add(new ChangeBase() { offset = Quaternion.identity, mType = ManagerType.t_Rotation});
            list_changes.ForEach(x => { Owner.ChangeFindOwnManager(x); });
        }
        private void CaculateNewOffset(Quaternion currentRotation)
        {
            // The offset satisfies origionRotation * offset = currentRotation; e.g. origin 90°
            // about Y and current 120° about Y give 30° about Y.
            list_changes[0].offset = Quaternion.Inverse(Owner.origionRotation) * currentRotation;
        }
        
        public override Track_KeyFrame GetFrameValue(int frame)
        {
            int keyIndex = GetLerpKeyIndex(frame);
            if( keyIndex == -1)
            {
                return base.GetFrameValue(frame);
            }
            Track_KeyFrame_Rotation tkr = new Track_KeyFrame_Rotation();
            tkr.Rotation = GetLerpRotation(keyIndex, frame);
            return tkr;
        }
        public Quaternion GetLerpRotation(int keyframeIndex, int frameCount)
        {
            // keyframeIndex must be at least 1; percent is how far frameCount lies from the
            // previous key, e.g. keys at 0 and 20 with frame 5 give 0.25. Quaternion.Lerp clamps
            // it to [0,1] and normalizes the result.
            int last = keyframeIndex - 1;
            Track_KeyFrame_Rotation keyLast = listKeyFrame[last] as Track_KeyFrame_Rotation;
            Track_KeyFrame_Rotation keyNext = listKeyFrame[keyframeIndex] as Track_KeyFrame_Rotation;
            float percent = (1.0f * (frameCount - keyLast.keyframe)) / (keyNext.keyframe - keyLast.keyframe);
            return Quaternion.Lerp(keyLast.Rotation, keyNext.Rotation, percent);
        }

        public override bool SampleFrame(int frame)
        {
            base.SampleFrame(frame);
            var keyFrame = GetFrameValue(frame) as Track_KeyFrame_Rotation;
            // A null value leaves the offset as it was and reports false.
            if (keyFrame != null)
            {
                CaculateNewOffset(keyFrame.Rotation);
                return true;
            }
            return false;
        }
        public override bool PlayFrame(int frameCount)
        {
            int keyIndex = GetNextPlayKeyIndex();
            // Both keyIndex-1 and keyIndex must exist for GetLerpRotation, hence the bounds.
            if( keyIndex > 0 && keyIndex < listKeyFrame.Count)
            {
                CaculateNewOffset(GetLerpRotation(keyIndex, frameCount));
            }
            return base.PlayFrame(frameCount);
        }
        public override void PlaykeyFrame(Track_KeyFrame_Rotation key)
        {
            base.PlaykeyFrame(key);
            CaculateNewOffset(key.Rotation);
        }
        public override void AddNewValue(Object newValue)
        {
            base.AddNewValue(newValue);
            // newValue must be a boxed Quaternion, or the unboxing cast throws.
            CaculateNewOffset((Quaternion)newValue);
        }
        public override void UIInputChangeValue(Object newValue)
        {
            base.UIInputChangeValue(newValue);
            // The inverse is multiplied on the left here, as in CaculateNewOffset, so the two
            // give the same offset.
            list_changes[0].offset = Quaternion.Inverse(Owner.origionRotation) * (Quaternion)newValue;
        }
        // 合并关键帧，用来压缩数据
        public override void MergeKeyframe(int begin = 0, float Tolerance = 0.01f)
        {
            // Keys up to the one GetFirstKeyIndex returns for begin stay; those after it are taken
            // out, thinned and appended back in frame order. A result of -1, or fewer than two
            // following keys, changes nothing.
            int firstIndex = GetFirstKeyIndex(begin) + 1;
            // 避免list为空
            if (firstIndex == 0) return;

            if (listKeyFrame.Count - firstIndex <= 1) return;

            int lastKey = listKeyFrame[listKeyFrame.Count - 1].keyframe;
            List<Track_KeyFrame_Rotation> removeList = new List<Track_KeyFrame_Rotation>();
            for (int i = firstIndex; i < listKeyFrame.Count; i++)
            {
                removeList.Add(listKeyFrame[i] as Track_KeyFrame_Rotation);
            }
            // 删除摘出来的那部分
            listKeyFrame.RemoveRange(firstIndex, listKeyFrame.Count - firstIndex);
            for (int i = 0; i < removeList.Count; i++)
            {
                var item = removeList[i];
                // The last key ends the loop, so it always survives.
                if (item.keyframe == lastKey)
                {
                    break;
                }
                // A dropped key stays out and i-- tests the key that shifted into its slot; a kept
                // key is reinserted before the first key at or after its frame.
                removeList.RemoveAt(i);

                // 计算插入里面能否通过计算出的Eval计算出来
                Quaternion _eval = Eval(item.keyframe, ref removeList);
                Quaternion _item = item.Rotation;
                // The difference rotation _eval * inverse(_item) becomes Euler angles in degrees,
                // and the length of that vector is compared with Tolerance. An exact prediction
                // gives identity and zero, so the key is dropped.
                if (Vector3.Distance((_eval*Quaternion.Inverse(_item)).eulerAngles, Vector3.zero) > Tolerance)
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
        private Quaternion Eval(int frame, ref List<Track_KeyFrame_Rotation> MergeList)
        {
            // Same three cases as the position Eval, but blends with Quaternion.Lerp, whose t is
            // clamped to [0,1]. With keys in ascending frame order, a frame at or before the first
            // key yields the first key's rotation and one at or past the last yields the last
            // key's rotation, with no extrapolation.
            int count = MergeList.Count;
            Quaternion _result = Quaternion.identity;
            if (count == 0)
            {
                return _result;
            }
            if (count < 2 || frame <= MergeList[0].keyframe)
            {
                if (count < 2)
                {
                    _result = MergeList[0].Rotation;
                }
                else
                {
                    int frame_offset = MergeList[1].keyframe - MergeList[0].keyframe;
                    if (frame_offset == 0)
                    {
                        _result = MergeList[0].Rotation;
                    }
                    else
                    {
                        float _toolVec = (frame - MergeList[0].keyframe) / frame_offset ;
                        _result = Quaternion.Lerp(MergeList[0].Rotation, MergeList[1].Rotation, _toolVec);
                    }
                }
            }
            else if (frame < MergeList[count - 1].keyframe)
            {
                int _left = 1;
                int _right = count - 1;
                int _middle = _right - _left;
                // Same search as the position Eval: _left ends on the lowest index in [1, count-1]
                // whose keyframe exceeds frame.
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
                    _result = MergeList[_last - 1].Rotation;
                }
                else
                {
                    // E.g. keys at 10 and 20 with frame 12 give _t = 0.2.
                    float _t = (float)(frame - MergeList[_last - 1].keyframe) / _lastDis;
                    _result = Quaternion.Lerp(MergeList[_last - 1].Rotation, MergeList[_last].Rotation, _t);
                }
            }
            else
            {
                int _last = MergeList[count - 2].keyframe - MergeList[count - 1].keyframe;
                if (_last == 0)
                {
                    _result = MergeList[count - 1].Rotation;
                }
                else
                {
                    float _t = (frame - MergeList[count - 1].keyframe) / _last;
                    _result = Quaternion.Lerp(MergeList[count - 1].Rotation, MergeList[count - 2].Rotation, _t);
                }
            }
            return _result;
        }


        public override void BeginRecord(int beginframe)
        {
            base.BeginRecord(beginframe);
            Track_KeyFrame_Rotation tkv = new Track_KeyFrame_Rotation();
            tkv.Rotation = gObj.transform.rotation;
            tkv.keyframe = beginframe;
            BeginRecordRot = gObj.transform.rotation;
            // CorrectAddData gets the raw rotation with the rotation type; the key keeps the raw
            // world rotation.
            Owner.CorrectAddData(this, tkv.Rotation, ManagerType.t_Rotation); // 校正修改该track的offset
            AddKeyFrame(tkv);
        }
        public override void RecordOneFrame(int frame)
        {
            base.RecordOneFrame(frame);
            Track_KeyFrame_Rotation tkv = new Track_KeyFrame_Rotation();
            tkv.Rotation = gObj.transform.rotation;
            tkv.keyframe = frame;
            Owner.CorrectAddData(this, tkv.Rotation, ManagerType.t_Rotation); // 校正
            AddKeyFrame(tkv);
        }
        public override void EndRecord(int EndFrame, float Tolerance = 0.01f)
        {
            base.EndRecord(EndFrame, Tolerance);
            // Restored after base.EndRecord, so recording leaves the rotation where it started.
            gObj.transform.rotation = BeginRecordRot;
        }
        public override Track_KeyFrame GetDefaultKeyData()
        {
            var newData = new Track_KeyFrame_Rotation();
            // The default uses this track's own gObj, whereas the location track reads Owner.gObj.
            newData.Rotation = gObj.transform.rotation;
            return newData;
        }
        public override Track_KeyFrame GetValueToSet()
        {
            var newData = new Track_KeyFrame_Rotation();
            newData.Rotation = gObj.transform.rotation;
            // The cast needs CorrectAddData to return a boxed Quaternion for t_Rotation.
            newData.Rotation = (Quaternion)Owner.CorrectAddData(this, newData.Rotation, ManagerType.t_Rotation);
            return newData;
        }
    }
}
