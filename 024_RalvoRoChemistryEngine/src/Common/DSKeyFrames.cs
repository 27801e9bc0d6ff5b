/*
 * Holds keys and values as parallel arrays, with keys expected in ascending order, and finds the
 * stored frames around a query key.
 */
using System.Collections.Generic;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 时间数据关键帧集合（遵循时间升序）
    /// </summary>
    internal class DSKeyFrames
    {
        public double[] keys;
        public string[] values;

        /// <summary>
        /// Valid only when both arrays exist, keys is non-empty and the lengths match;
        /// GetNearFrames returns null otherwise.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (this.keys == null || this.values == null || this.keys.Length == 0)
                {
                    return false;
                }

                return (this.keys.Length == this.values.Length);
            }
        }

        /// <summary>
        /// 获取指定时间的最近帧
        /// </summary>
        /// <param name="key">指定时间</param>
        public List<DSKeyFrame> GetNearFrames(double key)
        {
            if (!this.IsValid)
            {
                return null;
            }

            List<DSKeyFrame> frames = new List<DSKeyFrame>();

            // A key outside the stored range clamps to a single end frame.
            if (key <= this.keys[0])
            {
                frames.Add(new DSKeyFrame(this.keys[0], this.values[0]));
            }
            else if (key >= this.keys[this.keys.Length - 1])
            {
                frames.Add(new DSKeyFrame(this.keys[this.keys.Length - 1], this.values[this.keys.Length - 1]));
            }
            else
            {
                // Returns the bracketing pair, or one frame on an exact match: with keys {0, 10,
                // 20}, 15 gives the frames at 10 and 20, and 10 gives only the frame at 10.
                for (int i = 1; i < this.keys.Length; ++i)
                {
                    if (key < this.keys[i])
                    {
                        frames.Add(new DSKeyFrame(this.keys[i - 1], this.values[i - 1]));
                        frames.Add(new DSKeyFrame(this.keys[i], this.values[i]));
                        break;
                    }
                    else if (key == this.keys[i])
                    {
                        frames.Add(new DSKeyFrame(this.keys[i], this.values[i]));
                        break;
                    }
                }
            }
            
            return frames;
        }

    }
}
