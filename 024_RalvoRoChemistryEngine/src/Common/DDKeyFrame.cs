/*
 * Pairs a key k with a value v. Sort orders an array by k with an in-place bubble sort. It swaps
 * the two numbers between frame objects rather than swapping the objects, so equal keys keep their
 * order and the array returned is the one passed in.
 */
namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 时间数据关键帧
    /// </summary>
    internal class DDKeyFrame
    {
        public double k;
        public double v;

        public DDKeyFrame()
        { }

        public DDKeyFrame(double key, double value)
        {
            this.k = key;
            this.v = value;
        }

        /// <summary>
        /// 对关键帧按时间进行排序
        /// </summary>
        public static DDKeyFrame[] Sort(DDKeyFrame[] frames)
        {
            // A null array throws here; FitCurve checks for null before calling.
            int len = frames.Length;

            double tTime;
            for (int i = 0; i < len - 1; i++)
            {
                for (int j = 0; j < len - i - 1; j++)
                {
                    if (frames[j].k > frames[j + 1].k)
                    {
                        tTime = frames[j + 1].k;
                        frames[j + 1].k = frames[j].k;
                        frames[j].k = tTime;

                        tTime = frames[j + 1].v;
                        frames[j + 1].v = frames[j].v;
                        frames[j].v = tTime;
                    }
                }
            }

            return frames;
        }

        
    }
}
