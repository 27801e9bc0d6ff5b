/*
 * Builds a function of one key from sorted key frames and picks the method by frame count at
 * construction. No frames give 0, one frame gives its value, two frames interpolate linearly, and
 * three or more use SplineMath. Keys before the first frame or after the last return the end
 * values. GetValueAt just calls the chosen function.
 */
using System;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 连续曲线
    /// </summary>
    internal class FitCurve
    {
        protected DDKeyFrame[] frames;
        protected Func<double, double> func;

        /// <summary>
        /// 用关键帧初始化曲线
        /// </summary>
        /// <param name="keyFrames">关键帧</param>
        public FitCurve(DDKeyFrame[] keyFrames)
        {
            this.frames = keyFrames;
            if (this.frames != null)
            {
                // Sorting happens in place, so the caller's array is reordered too.
                DDKeyFrame.Sort(this.frames);
            }

            if (this.frames == null || this.frames.Length == 0)
            {
                this.func = (key) => 0;
                return;
            }

            if (this.frames.Length == 1)
            {
                this.func = (key) => this.frames[0].v;
                return;
            }

            if (this.frames.Length == 2)
            {
                this.func = (key) =>
                {
                    if (key < this.frames[0].k)
                    {
                        return this.frames[0].v;
                    }
                    else if (key > this.frames[this.frames.Length - 1].k)
                    {
                        return this.frames[this.frames.Length - 1].v;
                    }

                    // With frames (0, 10) and (4, 30), key 1 gives ratio 0.25 and value 15.
                    double ratio = (key - frames[0].k) / (frames[this.frames.Length - 1].k - frames[0].k);
                    return Mathf.Lerp(this.frames[0].v, this.frames[this.frames.Length - 1].v, ratio);
                };

                return;
            }

            this.func = (key) =>
            {
                if (key < this.frames[0].k)
                {
                    return this.frames[0].v;
                }
                else if (key > this.frames[this.frames.Length - 1].k)
                {
                    return this.frames[this.frames.Length - 1].v;
                }

                // The clamps above keep the key inside the frame range, which SplineMath needs to
                // avoid throwing; the whole spline setup reruns on every call.
                return SplineMath.SplineInsertFrames(this.frames, new double[] { key }, 1)[0];
            };
        }

        /// <summary>
        /// 获取指定时间点的值
        /// </summary>
        public double GetValueAt(double key)
        {
            return this.func(key);
        }

    }
}
