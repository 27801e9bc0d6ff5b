/*
 * Two wave-generator components are driven from two vibrator positions, and their sampled values
 * are combined into interference or diffraction patterns for a given viewing angle.
 * InitFaBoShuiCao must run first because it creates both generators; InitGanShe or InitYanShe then
 * picks the mode and starts or stops the generators. In diffraction mode, Update holds back the
 * second generator until the wave front could have travelled from the chosen vibrator to the slit.
 * GetAllPosition dispatches on the mode. It returns an empty list while no mode has been chosen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RenlaVia
{
    public class FaBoShuiCao : MechanicComponent
    {

        /// <summary>
        /// Values are fixed at 0, 1 and 2; nothing is the state before either mode is initialised.
        /// </summary>
        private enum BoType {YanShe = 0, GanShe = 1, nothing =2} //不同类型的两种波; 2--未开启;

        /// <summary>
        /// While this stays nothing, Update does no work and GetAllPosition returns an empty list.
        /// </summary>
        private BoType boType = BoType.nothing;

        /// <summary>
        /// Filled by InitFaBoShuiCao. Their midpoint is the origin of the interference samples, and
        /// ZhenZiPos[ZhenZiIndex] is the point whose distance to the slit gates the second wave.
        /// </summary>
        private Vector3[] ZhenZiPos = new Vector3[2];  //存储两个震子的坐标
        /// <summary>
        /// Used both as a distance per second in Update and as the numerator of the wavelength Bosu
        /// / f.
        /// </summary>
        private float Bosu;                            //波速
        private float Zhenfu;                          //波幅
        private float FaBoCaoweith;                    //发波槽位移
        private int pinLv;                             //频率


        private float HuoQuAngle;           //获取角度

        private Vector3 XiaFengPos;        //下缝坐标
        private float XiaFengWidth;        //下缝宽度
        private int ZhenZiIndex;           //固定震子下标!=SelfIndex

        /// <summary>
        /// Element 0 belongs to the first vibrator and element 1 to the second; both stay null
        /// until InitFaBoShuiCao runs, so the mode initialisers must not be called before it.
        /// </summary>
        private ChangShengBoXing[] AngleChangShengBoXing = new ChangShengBoXing[2]; //两震子波形


        private int cout = 1000;   //总个数
        private float thisinternalDis = 0.0005f;    //间距

        /// <summary>
        /// Reset to 0 by both mode initialisers and advanced only in diffraction mode.
        /// </summary>
        float totaltime;       //记录总时间;
        public FaBoShuiCao()
        {
            
        }

        /// <summary>
        /// Each call adds two new generator components to Owner and points the array at the newest
        /// pair.
        /// </summary>
        public void InitFaBoShuiCao(float FaBoCaoWeith, float BoSu, float ZhenFu,
            float ZhenZi1X, float ZhenZi1Y, float ZhenZi1Z,
            float ZhenZi2X, float ZhenZi2Y, float ZhenZi2Z
            )
        {
            FaBoCaoweith = FaBoCaoWeith;
            Bosu = BoSu;
            Zhenfu = ZhenFu;
            //初始化两个波形
            AngleChangShengBoXing[0] = Owner.AddComponent<ChangShengBoXing>();
            AngleChangShengBoXing[1] = Owner.AddComponent<ChangShengBoXing>();
            //初始化震子
            ZhenZiPos[0].x = ZhenZi1X;
            ZhenZiPos[0].y = ZhenZi1Y;
            ZhenZiPos[0].z = ZhenZi1Z;
            ZhenZiPos[1].x = ZhenZi2X;
            ZhenZiPos[1].y = ZhenZi2Y;
            ZhenZiPos[1].z = ZhenZi2Z;
        }
        /// <summary>
        /// 干涉类型
        /// </summary>
        /// <param name="PinLv"> 频率</param>
        /// 
        public void InitGanShe(int PinLv)
        {
            totaltime = 0;
            pinLv = PinLv;
            boType = BoType.GanShe;
            // Both generators are stopped and then started, so they restart at the same moment.
            AngleChangShengBoXing[0].StopZhenDong();
            AngleChangShengBoXing[1].StopZhenDong();
            AngleChangShengBoXing[0].StartZhenDong();
            AngleChangShengBoXing[1].StartZhenDong();

            SetCountAndInternalDistance();
        }

        /// <summary>
        /// 衍射情况
        /// </summary>
        public void InitYanShe(int PinLv, float XiaFengX, float XiaFengY, float XiaFengZ, float Width,
            int index , int count , float thisInternalDis)
        {
            totaltime = 0;
            cout = count;
            thisinternalDis = thisInternalDis;
            pinLv = PinLv;
            XiaFengPos = new Vector3(XiaFengX, XiaFengY, XiaFengZ);
            XiaFengWidth = Width;
            ZhenZiIndex = index;
            boType = BoType.YanShe;
            // Only generator 0 runs at first; generator 1 stays stopped until Update finds the
            // wave has reached the slit.
            AngleChangShengBoXing[0].StartZhenDong();
            AngleChangShengBoXing[1].StopZhenDong();
            SetCountAndInternalDistance();
        }

        void SetCountAndInternalDistance()
        {
        }

        internal override void Update(float dt)
        {
            if(boType == BoType.YanShe)     //衍射型
            {
                // Example: with the vibrator at (0,0,0), the slit at (0,0,3) and Bosu 2, d is 3,
                // so the test passes once totaltime reaches 1.5 s. The time is added after the
                // test, so the start lands on the update after 1.5 s has accumulated, and
                // StartZhenDong is called again on every later update.
                float d = Vector3.Distance(ZhenZiPos[ZhenZiIndex], XiaFengPos);
                if (totaltime * Bosu >= d)
                {
                    AngleChangShengBoXing[1].StartZhenDong();   //启动非固定点的波
                }
                totaltime += dt;
            }
        }

        public List<float[]> GetAllPosition(float angle)
        {
            List<float[]> PosArray = new List<float[]>();
            if(boType == BoType.YanShe)
            {
                PosArray = CaculateYanShePosBaseAngle(angle);
            }
            else if (boType == BoType.GanShe)
            {
                PosArray = CaculateGanShePosBaseAngle(angle);
            }

            return PosArray;
        }

        /// <summary>
        /// 衍射
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        private List<float[]> CaculateYanShePosBaseAngle(float angle)
        {
            // Both generators' arrays are returned. Outside an angular band around 0°, generator
            // 1's values are multiplied by a sign; the band's half-width (45°, 25° or 10°) depends
            // on the slit width measured in wavelengths.
            List<float[]> PosArray = new List<float[]>();
            PosArray.Add(AngleChangShengBoXing[0].GetAllPosition());
            PosArray.Add(AngleChangShengBoXing[1].GetAllPosition());
            // The frequency comes from the generator at ZhenZiIndex, not from the pinLv field.
            // Example: Bosu 0.3 and f 5 give lamda 0.06.
            float f = AngleChangShengBoXing[ZhenZiIndex].PinLv;
            float lamda = Bosu / f;                              //求出波长
            // Example: XiaFengWidth 0.6 with lamda 0.06 gives 10 / 10 - 5 + 5 = 1, so the ±45°
            // band widens to ±46°. The next line resets any result at or beyond ±10 to 0.
            float length = XiaFengWidth / lamda / 10 - 5 + f; //如果仅考虑波长因素的话 ,分母为1/lamda;  还要考虑频率的影响，需将频率补偿一个负径向增量（f-5）
                                                              //但是如果频率仅有几赫兹，或者zhenzi间距过小，需要频率影响为0，故下行约束
            length = length >= 10 || length <= -10 ? 0 : length;

            float result = 1;                                   //赋初值以防止用户使用两个波传播时变现初始震子的正向振动
            // The bands are [lamda, 100·lamda), (100·lamda, 1000·lamda), and below lamda or at
            // least 1000·lamda. A width of exactly 100·lamda matches none of them, so the arrays
            // are returned untouched.
            if (XiaFengWidth >= lamda && XiaFengWidth < 100 * lamda)
            {
                Debug.Log("明显衍射");
                // Inside the band, generator 1's values are left as they are.
                if (angle >= -45 - length && angle <= 45 + length)
                {
                    result = 1;     //陷入此区域的波正向传播;
                }
                else
                {
                    double xia;
                    //消除0度附近正负值跳跃的影响,直接令其为正半轴
                    xia = angle * Math.PI / 180 + Math.PI / 2;
                    xia = xia >= 90 || xia <= -90 ? 0 : xia;
                    // Math.Sign gives -1, 0 or 1, so each element of generator 1's array is
                    // negated, zeroed or kept; a negative sign appears for angles below -90°.
                    result = Math.Sign(xia);             //符号函数,得正数证明在正半轴上, 反之在负半轴
                    for (int i = 0; i < PosArray[1].Length; i++)
                        PosArray[1][i] = PosArray[1][i] * result;      //符号函数值与波的状态相乘,如果在负半轴,最新的bosu向量会发生形变改向;
                }
            }
            else if (XiaFengWidth > 100 * lamda && XiaFengWidth < 1000 * lamda)
            {
                Debug.Log("不明显衍射");
                if (angle >= -25 - length && angle <= 25 + length)
                {
                    result = 1;     //陷入此区域的波正向衍射;
                }
                else
                {
                    double xia;
                    // The extra π/9 moves the sign change down to angles below -110°.
                    xia = angle * Math.PI / 180 + Math.PI / 2 + Math.PI / 9;
                    xia = xia >= 90 || xia <= -90 ? 0 : xia;
                    result = Math.Sign(xia);
                    for (int i = 0; i < PosArray[1].Length; i++)
                        PosArray[1][i] = PosArray[1][i] * result;

                }
            }
            else if (XiaFengWidth < lamda || XiaFengWidth >= 1000 * lamda)
            {
                Debug.Log("非常不明显衍射");
                Debug.Log("不明显衍射");
                if (angle >= -10 - length && angle <= 10 + length)
                {
                    result = 1;     //陷入此区域的波正向衍射;
                }
                else
                {
                    double xia;
                    // The extra π/6 moves the sign change down to angles below -120°.
                    xia = angle * Math.PI / 180 + Math.PI / 2 + Math.PI / 6;
                    xia = xia >= 90 || xia <= -90 ? 0 : xia;
                    result = Math.Sign(xia);
                    for (int i = 0; i < PosArray[1].Length; i++)
                        PosArray[1][i] = PosArray[1][i] * result;

                }

            }

            return PosArray;

        }

        /// <summary>
        /// Points are sampled along a ray from the midpoint of the two vibrators. For each point,
        /// the value is looked up in each generator at the index matching its distance from that
        /// vibrator, and the two values are summed.
        /// </summary>
        private List<float[]> CaculateGanShePosBaseAngle(float angle)
        {
            List<float[]> PosArray = new List<float[]>();
            PosArray.Add(AngleChangShengBoXing[0].GetAllPosition());
            PosArray.Add(AngleChangShengBoXing[1].GetAllPosition());



            // The angle is folded into 0–90°. Examples: 135 becomes 45, 200 becomes 20, and 300
            // becomes 60. Angles of 90° or less, and 360° or more, pass through unchanged.
            if (angle > 90 && angle <= 180)
            {
                angle = 180 - angle;
            }
            else if (angle > 180 && angle <= 270)
            {
                angle = angle - 180;
            }
            else if (angle > 270 && angle < 360)
            {
                angle = 360 - angle;
            }
            double angleToRad = angle * Math.PI / 180;//转化为弧度

            List<float[]> GanShePosArray = new List<float[]>();
            // The result has as many samples as generator 0 has values.
            int count = AngleChangShengBoXing[0].count;

            GanShePosArray.Add(new float[count]);
            GanShePosArray.Add(new float[count]);

            //这里获取干涉点的下标


            float internalDistance = AngleChangShengBoXing[0].internalDistance;
            for (int i = 0; i < count; i++)
            {
                Vector3 terminalPoint = (ZhenZiPos[0] + ZhenZiPos[1]) / 2;
                // This is a unit direction in the x–z plane at the folded angle.
                Vector3 externDPointPosition = new Vector3((float)Math.Cos(angleToRad), 0, (float)Math.Sin(angleToRad)).normalized;
                //计算震子的坐标是否叠加  有两种：叠加 : 间距为0，这样就一种	
                Vector3 GanSheposition = terminalPoint + externDPointPosition * i * internalDistance;
                float dis1 = Vector3.Distance(GanSheposition, ZhenZiPos[0]);
                float dis2 = Vector3.Distance(GanSheposition, ZhenZiPos[1]);

                // Truncation maps a distance to the generator's sample index. Example: with
                // internalDistance 0.01, a distance of 0.234 gives index 23.
                int index1 = (int)(dis1 / internalDistance); ;
                int index2 = (int)(dis2 / internalDistance); ;
                // If either index falls past the end of its array, the sample keeps its default
                // value of 0.
                if (PosArray[0].Length > index1 && PosArray[1].Length > index2)
                    GanShePosArray[0][i] = PosArray[0][index1] + PosArray[1][index2];
            }
            return GanShePosArray;
        }

    }
}
