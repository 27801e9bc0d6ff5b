/*
 * Evaluates a piecewise cubic through sorted key frames at the query keys. SplineInsertFrames
 * first derives a slope m for each frame. Interior slopes come from a tridiagonal system solved by
 * a forward sweep and back substitution, and the two end slopes are the slopes of the first and
 * last segments. Each query is then located in its segment and evaluated with the cubic Hermite
 * form built from the segment's end values and slopes. Frames need strictly increasing keys and at
 * least two entries, and a query outside the key range throws.
 */
using System;


namespace RalvoRo.ChemistryEngine.Common
{
    internal static class SplineMath
    {
        #region -----------------------------------插值方法------------------------------------

        /// <summary>
        /// cartmull三次样条插值
        /// </summary>
        /// <param name="frames">原始数据</param>
        /// <param name="queryPoints">插入点xi值（x依次递增）</param>
        /// <param name="chf">用函数chf在插入点xi对应的插入值</param>
        /// <memo>算法复杂度为O(n)，其中n为数据个数</memo>
        public static double[] SplineInsertFrames(DDKeyFrame[] frames, double[] queryPoints, int chf)
        {
            int n = frames.Length;
            double[] h = new double[n];//h[]为提供数据中点x间的距离(step)
            double[] k = new double[n];
            double[] miu = new double[n];
            double[] lama = new double[n];
            double[] gg = new double[n];
            for (int i = 0; i < n - 1; i++)
            {
                // h is each segment's width and k its slope.
                h[i] = frames[i + 1].k - frames[i].k;
                k[i] = (frames[i + 1].v - frames[i].v) / h[i];
            }
            for (int i = 1; i < n - 1; i++)
            {
                // miu and lama weight a frame's two neighbouring segments and sum to 1, and gg is
                // the right-hand side built from the two segment slopes.
                miu[i] = h[i] / (h[i - 1] + h[i]);
                lama[i] = h[i - 1] / (h[i - 1] + h[i]);
                gg[i] = 3 * (miu[i] * k[i - 1] + lama[i] * k[i]);
            }
            double[] alpha = new double[n];
            double[] beta = new double[n];
            double[] m = new double[n];
            double k1 = (frames[n - 1].v - frames[n - 2].v) / (frames[n - 1].k - frames[n - 2].k);
            alpha[1] = lama[1] / 2;
            // alpha stops one index before beta because back substitution starts from m[n − 2] =
            // beta[n − 2] and never reads alpha[n − 2].
            for (int i = 2; i < (n - 2); i++)
            {
                alpha[i] = lama[i] / (2 - alpha[i - 1] * miu[i]);
            }

            beta[1] = gg[1] / 2;
            for (int i = 2; i < (n - 1); i++)
            {
                beta[i] = (gg[i] - miu[i] * beta[i - 1]) / (2 - miu[i] * alpha[i - 1]);
            }

            m[n - 2] = beta[n - 2];
            for (int i = (n - 3); i > 0; i--)
            {
                m[i] = beta[i] - alpha[i] * m[i + 1];
            }
            // The end slopes are the first and last segment slopes; k1 equals k[n − 2].
            m[0] = k[0];
            m[n - 1] = k1;

            int chfSize = queryPoints.Length;
            double[] chff = new double[chfSize];
            for (int i = 0; i < chfSize; i++)//依次处理各给定插入点
            {
                int n1 = 0;
                // Stops at the first frame whose key exceeds the query, so after the decrement n1
                // is the left frame of its segment: keys {0, 1, 3} with query 2 give n1 = 1 and
                // segment [1, 3].
                for (n1 = 0; n1 < n; n1++)//依次查找包含给定插入点的小区间<frames[n1-1],frames[n1]>
                {
                    if (queryPoints[i] < frames[n1].k)
                    {
                        break;
                    }
                }
                n1--;
                if (n1 == -1 || n1 == frames.Length - 1)
                {
                    if (n1 == -1)
                    {
                        throw new Exception("SplineMath index exceed array bounds.");
                    }
                    else
                    {
                        // Past the loop, only a query exactly at the last key is accepted, and it
                        // returns that frame's value.
                        if (n1 == frames.Length - 1 && queryPoints[i] == frames[n1].k)
                        {
                            chff[i] = frames[n1].v;
                        }
                        else
                        {
                            throw new Exception("SplineMath index exceed array bounds.");
                        }
                    }

                }
                else
                {
                    // xx1 falls from 1 to 0 across the segment and xxxx1 rises from 0 to 1. At the
                    // left key, s1 equals the left value while s2 and s3 vanish, so the curve
                    // passes through the frames.
                    double xx1 = (queryPoints[i] - frames[n1 + 1].k) / (frames[n1].k - frames[n1 + 1].k);
                    double xx2 = xx1 * xx1;
                    double xxxx1 = (queryPoints[i] - frames[n1].k) / (frames[n1 + 1].k - frames[n1].k);
                    double xxxx2 = xxxx1 * xxxx1;
                    double s1 = xx2 * (1 + 2 * ((queryPoints[i] - frames[n1].k) / (frames[n1 + 1].k - frames[n1].k))) * frames[n1].v;
                    double s2 = xxxx2 * (1 + 2 * ((queryPoints[i] - frames[n1 + 1].k) / (frames[n1].k - frames[n1 + 1].k))) * frames[n1 + 1].v;
                    double s3 = xx2 * (queryPoints[i] - frames[n1].k) * m[n1] + xxxx2 * (queryPoints[i] - frames[n1 + 1].k) * m[n1 + 1];
                    s3 += s1 + s2;
                    chff[i] = s3;
                }

            }
            return chff;
        }

        #endregion
    }
}
