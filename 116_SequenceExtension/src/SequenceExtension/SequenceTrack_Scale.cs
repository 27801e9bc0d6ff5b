/*
 * Animates an object's local scale as a keyframe track and passes the result to its owner as an
 * offset instead of writing the transform directly. Sampling, playing, keying and UI edits all set
 * list_changes[0].offset to the target scale minus Owner.origionScale, so Init must run first to
 * create and register that SCALE change. Between keys, values are linearly interpolated from the
 * key before a given index. Recording reads the live localScale each frame, and EndRecord restores
 * the scale captured at BeginRecord. MergeKeyframe thins keys that linear interpolation of the
 * remaining keys already reproduces within a tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NS_Sequence;
using UnityEngine;
using System.Xml.Serialization;

namespace SequenceExtension
{
    public class SequenceTrack_Scale:SequenceTrack<Track_KeyFrame_Vector3>
    {
        /// <summary>
        /// Excluded from XML serialization; written by BeginRecord and put back onto the transform
        /// by EndRecord.
        /// </summary>
        [XmlIgnoreAttribute]
        Vector3 BeginRecordScale = new Vector3();
        public override void Init()
        {
            base.Init();
            InitChange();
        }

        void InitChange()
        {
                // Adds the SCALE change that every later offset update reaches through index 0,
                // starting at zero offset.
                list_changes.Add(new ChangeBase() { offset = Vector3.zero,  mType = ManagerType.SCALE });
            // Registers every entry in list_changes with the owner, including the one just added.
            list_changes.ForEach(x =>
            {
                Owner.ChangeFindOwnManager(x);
            });
        }

        void CaculateNewOffset(Vector3 currentScale)
        {
            // Scale is stored relative to the owner's original scale: origin (1,1,1) and current
            // (2,3,2) give offset (1,2,1).
            list_changes[0].offset = currentScale - Owner.origionScale;
        }

        public Vector3 GetLerpScale(int keyframeIndex, int frameCount)
        {
            // keyframeIndex must be at least 1, since the key before it is the start of the blend.
            int beginIndex = keyframeIndex - 1;
            Track_KeyFrame_Vector3 start = listKeyFrame[beginIndex] as Track_KeyFrame_Vector3;
            Track_KeyFrame_Vector3 end = listKeyFrame[keyframeIndex] as Track_KeyFrame_Vector3;
            // Fraction of the way between the two keys: start frame 10 scale (1,1,1), end frame 20
            // scale (3,3,3) and frame 15 give t = 0.5 and scale (2,2,2).
            float t = 1f * (frameCount - start.keyframe) / (float)(end.keyframe - start.keyframe);
            return Vector3.Lerp(start.data, end.data, t);
        }

        public override Track_KeyFrame GetFrameValue(int frame)
        {

            int currentKeyIndex = GetLerpKeyIndex(frame);

            // -1 means there is no key pair to blend between, so the base lookup supplies the
            // value.
            if (currentKeyIndex == -1)
            {
                return base.GetFrameValue(frame);
            }

            Track_KeyFrame_Vector3 newKeyframe= new Track_KeyFrame_Vector3();
            newKeyframe.data = GetLerpScale(currentKeyIndex, frame);

            return newKeyframe;
        }

        public override bool SampleFrame(int frame)
        {
            base.SampleFrame(frame);

            // A null result, including one that is not a Vector3 key, leaves the offset unchanged
            // and reports false.
            Track_KeyFrame_Vector3 key= GetFrameValue(frame) as Track_KeyFrame_Vector3;
            if(key!=null)
            {
                CaculateNewOffset(key.data);
                return true;
            }
            return false;

        }
        public override bool PlayFrame(int frameCount)
        {
            int nextKeyIndex = GetNextPlayKeyIndex();
            // Index 0 has no previous key and an index at or past Count has no key to blend
            // toward, so interpolation runs only strictly inside the list; the offset is set
            // before the base advances playback.
            if (nextKeyIndex > 0 && nextKeyIndex < listKeyFrame.Count)
            {
                CaculateNewOffset(GetLerpScale(nextKeyIndex, frameCount));

            }
            return base.PlayFrame(frameCount);
        }

        public override void PlaykeyFrame(Track_KeyFrame_Vector3 key)
        {
            base.PlaykeyFrame(key);
                CaculateNewOffset(key.data);

        }

        public override void AddNewValue(object newValue)
        {
            base.AddNewValue(newValue);
            CaculateNewOffset((Vector3)newValue);
        }

        public override void UIInputChangeValue(object newValue)
        {
            base.UIInputChangeValue(newValue);
            // Same offset rule as CaculateNewOffset, applied to the value entered in the UI.
            list_changes[0].offset = (Vector3)newValue-Owner.origionScale;
        }

        public override void MergeKeyframe(int begin = 0, float Tolerance = .01f)
        {
            // Thinning starts after the first key found for begin, which stays in place; a -1
            // result makes this 0 and nothing is merged, as also happens when fewer than two keys
            // follow.
            int removeBeginIndex = GetFirstKeyIndex(begin) + 1;
            if (removeBeginIndex == 0 || (listKeyFrame.Count - removeBeginIndex <= 1))
                return;
            // Frame of the last key, where the thinning loop stops, so that key is never removed.
            int EndFrame = listKeyFrame[listKeyFrame.Count - 1].keyframe;

            List<Track_KeyFrame_Vector3> mergeList = new List<Track_KeyFrame_Vector3>();
            for (int i = removeBeginIndex; i < listKeyFrame.Count; i++)
            {
                mergeList.Add(listKeyFrame[i] as Track_KeyFrame_Vector3);
            }
            // Candidates leave the track here and only the survivors are appended back afterwards,
            // in frame order.
            listKeyFrame.RemoveRange(removeBeginIndex, listKeyFrame.Count - removeBeginIndex);
            for (int i = 0; i < mergeList.Count; i++)
            {
                Track_KeyFrame_Vector3 key = mergeList[i];
                if (key.keyframe == EndFrame)
                {
                    break;
                }
                // Each candidate is removed and the remaining keys are evaluated at its frame; it
                // is reinserted in frame order only if that estimate is off by more than
                // Tolerance. With x-scales 2, 3, 4 at frames 20, 30, 40, dropping 20 extrapolates
                // back from 30 and 40 to exactly 2, so it stays removed.
                mergeList.RemoveAt(i);
                Vector3 t = Eval(key.keyframe, ref mergeList);
                if (Vector3.Distance(key.data, t) > Tolerance)
                {
                    int j = 0;
                    for (j = 0; j < mergeList.Count; j++)
                    {
                        if (key.keyframe <= mergeList[j].keyframe)
                        {
                            break;
                        }
                    }
                    mergeList.Insert(j, key);
                }
                else
                {
                    // The list shrank by one, so this same index now holds the next candidate.
                    i--;
                }
            }

            foreach (Track_KeyFrame_Vector3 key in mergeList)
            {
                listKeyFrame.Add(key);
            }

        }


        /// <summary>
        /// Piecewise linear evaluation over a frame-sorted list: at or before the first key it
        /// extends the first segment, inside the range it blends the bracketing pair, and at or
        /// after the last key it extends the last segment; one key gives a constant and an empty
        /// list gives zero.
        /// </summary>
        Vector3 Eval(int frame, ref List<Track_KeyFrame_Vector3> MergeList)
        {
            int nodeCount = MergeList.Count;
            Vector3 r = Vector3.zero;

            if (nodeCount == 0)
            {
                return r;
            }
            if (nodeCount < 2 || frame <= MergeList[0].keyframe)
            {
                if (nodeCount < 2)
                {
                    r = MergeList[0].data;
                }
                else
                {
                    int diff;
                    // interpolate
                    diff = MergeList[1].keyframe - MergeList[0].keyframe;
                    if (diff == 0)
                    {
                        r = MergeList[0].data;
                    }
                    else
                    {
                        Vector3 v = MergeList[1].data - MergeList[0].data;
                        r = (v / (float)diff) * ((float)frame - MergeList[0].keyframe) + MergeList[0].data;
                    }
                }
            }
            else if (frame < MergeList[nodeCount - 1].keyframe)
            {
                // binary search
                int frst = 1;
                int last = nodeCount - 1;
                int half = last - frst;
                int step, keyframe;
                // Finds the first index from 1 whose key frame is greater than frame: for frames
                // 0, 10, 20 and frame 15 it ends at 2, so keys 10 and 20 are blended with t = 0.5.
                while (half > 0)
                {
                    step = half / 2;
                    keyframe = frst + step;
                    if (frame >= MergeList[keyframe].keyframe)
                    {
                        frst = keyframe + 1;
                        half -= step + 1;
                    }
                    else
                    {
                        half = step;
                    }
                }
                int leftFrameIndex;
                int diff;
                leftFrameIndex = frst;
                // interpolate
                diff = MergeList[leftFrameIndex].keyframe - MergeList[leftFrameIndex - 1].keyframe;
                if (diff == 0)
                {
                    r = MergeList[leftFrameIndex - 1].data;
                }
                else
                {
                    float t = (float)(frame - MergeList[leftFrameIndex - 1].keyframe) / (float)diff;
                    r = Vector3.Lerp(MergeList[leftFrameIndex - 1].data, MergeList[leftFrameIndex].data, t);
                }
            }
            else
            {
                int diff;
                // extrapolate
                diff = MergeList[nodeCount - 2].keyframe - MergeList[nodeCount - 1].keyframe;
                if (diff == 0)
                {
                    r = MergeList[nodeCount - 1].data;
                }
                else
                {
                    Vector3 v = MergeList[nodeCount - 2].data - MergeList[nodeCount - 1].data;
                    r = (v / (float)diff) * ((float)frame - MergeList[nodeCount - 1].keyframe) + MergeList[nodeCount - 1].data;
                }
            }
            return r;
        }

        public override void BeginRecord(int beginframe)
        {
            base.BeginRecord(beginframe);
            Track_KeyFrame_Vector3 key = new Track_KeyFrame_Vector3();
            // The current scale becomes the first key at beginframe and is also kept for EndRecord
            // to restore.
            key.data = gObj.transform.localScale;
            key.keyframe = beginframe;
            BeginRecordScale = gObj.transform.localScale;
            // The owner receives the live scale for the SCALE manager; the returned value is not
            // used, so the unadjusted scale is keyed.
            Owner.CorrectAddData(this, key.data,  ManagerType.SCALE);
            AddKeyFrame(key);

        }
        public override void RecordOneFrame(int frame)
        {
            base.RecordOneFrame(frame);
            Track_KeyFrame_Vector3 key = new Track_KeyFrame_Vector3();
            key.data = gObj.transform.localScale;
            key.keyframe = frame;
            Owner.CorrectAddData(this, key.data,  ManagerType.SCALE);
            AddKeyFrame(key);
        }

        public override void EndRecord(int EndFrame, float Tolerance = 0.01F)
        {
            base.EndRecord(EndFrame, Tolerance);

            // Runs after the base finishes, so the object ends recording at the scale it had when
            // recording began.
            gObj.transform.localScale = BeginRecordScale;
        }

        public override Track_KeyFrame GetDefaultKeyData()
        {
            Track_KeyFrame_Vector3 tmpKey = new Track_KeyFrame_Vector3();
            // Reads the owner's object, whereas recording and GetValueToSet read this track's
            // gObj.
            tmpKey.data = Owner.gObj.transform.localScale;
            return tmpKey;
        }

        public override Track_KeyFrame GetValueToSet()
        {
            Track_KeyFrame_Vector3 tmpKey = new Track_KeyFrame_Vector3();
            tmpKey.data = gObj.transform.localScale;
            // The raw scale is replaced by the owner's adjusted value for the SCALE manager, cast
            // back to Vector3.
            tmpKey.data = (Vector3)Owner.CorrectAddData(this, tmpKey.data,  ManagerType.SCALE);
            return tmpKey;
        }
    }
}
