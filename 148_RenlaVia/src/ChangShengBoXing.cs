/*
 * Simulates a transverse wave along a row of evenly spaced points and keeps one vertical offset
 * per point, updated on each Update. Init sizes the per-point arrays and fixes the frequency at
 * 0.5; it has to run before StopZhenDong or GetAllPosition, and before Update does anything. A
 * wave front moves out from point 0 at ChangShengBoSu, and each point it reaches oscillates
 * sinusoidally on its own timer. In non-continuous mode the cycle restarts once the last point has
 * finished. StopZhenDong zeroes everything and halts updates until StartZhenDong.
 */
using System;
using UnityEngine;

namespace RenlaVia
{
    public class ChangShengBoXing : MechanicComponent
    {
        private float changShengBoSu;
        /// <summary>
        /// 波速
        /// </summary>
        public float ChangShengBoSu
        {
            get
            {
                return changShengBoSu;
            }

            set
            {
                changShengBoSu = value;
            }
        }

        private float zhenFu;
        /// <summary>
        /// 幅度
        /// </summary>
        public float ZhenFu
        {
            get
            {
                return zhenFu;
            }

            set
            {
                zhenFu = value;
            }
        }

        private float pinLv;
        /// <summary>
        /// 频率
        /// </summary>
        public float PinLv
        {
            get
            {
                return pinLv;
            }

            set
            {
                pinLv = value;
            }
        }

        /// <summary>
        /// Only the value 2 lengthens each point's motion to a full period, and any value other
        /// than 0 or 2 inverts the sine.
        /// </summary>
        private int direct;
        //波传播方向： 0 : 向右，2 : 向左 1 ：两边
        private bool isContinue; //是否连续
        private bool isReduct; //能量是否衰减

        // 开始执行振动时间
        private float[] Totaltime;
        // 各个点位置
        private float[] allPointPostionY;
        //振动总时间
        private float totaltime;

        /// <summary>
        /// The point count and the spacing between points, which together with the wave speed
        /// decide when each point starts moving.
        /// </summary>
        internal int count;
        internal float internalDistance;

        /// <summary>
        /// 初始化波形，频率固定为0.5
        /// </summary>
        /// <param name="ChangShengBoSu">波速</param>
        /// <param name="ZhenFu">振幅</param>
        /// <param name="count">点数</param>
        /// <param name="internalDistance">点间距</param>
        /// <param name="direct">波传播方向： 0 : 向右，2 : 向左 1 ：两边</param>
        /// <param name="isContinue">是否连续正弦或者余弦波</param>
        /// <param name="isReduct">能量是否衰减</param>
        public void Init(float ChangShengBoSu, float ZhenFu, int count, float internalDistance, int direct = 0, bool isContinue = false, bool isReduct = false)
        {
            this.ChangShengBoSu = ChangShengBoSu;
            this.ZhenFu = ZhenFu;
            PinLv = 0.5f;
            this.direct = direct;
            this.isContinue = isContinue;
            this.isReduct = isReduct;
            Totaltime = new float[count];
            allPointPostionY = new float[count];
            this.count = count;
            this.internalDistance = internalDistance;
        }

        /// <summary>
        /// Point i starts once totaltime times the speed reaches i times the spacing, so with speed
        /// 2 and spacing 1, point 3 starts at 1.5 seconds. The loop stops at the first point not
        /// yet reached, since every later point is farther out.
        /// </summary>
        internal override void Update(float dt)
        {
            if (isStop)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                if (totaltime * ChangShengBoSu < i * internalDistance)
                {
                    break;
                }
                bool TimeIsOut = true;
                // Without continuous mode a point moves for half a period, 1 second at 0.5 Hz, or
                // for a full period of 2 seconds when direct is 2. After that its last computed
                // offset stays in the array.
                if (!isContinue)
                {
                    if (direct == 2)
                    {
                        TimeIsOut = Totaltime[i] < 1 / PinLv;
                    }
                    else
                    {
                        TimeIsOut = Totaltime[i] < 1 / (PinLv * 2);
                    }
                }

                if (TimeIsOut)
                {
                    double lengthSum = 2 * Math.PI * pinLv * Totaltime[i];
                    double pos = 0;
                    float reductRate = 1;
                    if (isReduct)
                    {
                        // Linear damping by index: with 10 points, point 3 keeps 0.7 of the
                        // amplitude.
                        reductRate = 1 - (float)((float)i / (float)count);
                    }
                    if (direct == 0 || direct == 2)
                    {
                        pos = zhenFu * reductRate * Math.Sin(lengthSum);
                    }
                    else
                    {
                        pos = -1 * zhenFu * reductRate * Math.Sin(lengthSum);
                    }

                    allPointPostionY[i] = (float)pos;
                    Totaltime[i] = Totaltime[i] + dt;
                }
                else if (i == count - 1)
                {
                    // Reached only when the last point's window has run out. In continuous mode
                    // TimeIsOut stays true, so no restart happens.
                    ReStartBoXing();
                }
            }
            // The global clock advances even on the first call, when only point 0 is active, so
            // the front reaches further points on later updates.
            totaltime += dt;
        }

        private void ReStartBoXing()
        {
            totaltime = 0;
            for (int i = 0; i < count; i++)
            {
                Totaltime[i] = 0;
            }
        }

        private bool isStop;//是否停止震动
        /// <summary>
        /// Returns the internal array itself, so callers see later updates and any change they make
        /// is seen here too.
        /// </summary>
        public float[] GetAllPosition()
        {
            return allPointPostionY;
        }

        /// <summary>
        /// Clears both clocks and every offset, so StartZhenDong begins again from point 0 at rest.
        /// </summary>
        public void StopZhenDong()
        {
            isStop = true;
            totaltime = 0;
            for (int i = 0; i < count; i++)
            {
                Totaltime[i] = 0;
                allPointPostionY[i] = 0;
            }
        }

        public void StartZhenDong()
        {
            isStop = false;
        }
    }
}
