/*
 * Models a conical pendulum. SetObject records the hook and the ball, measures the line length and
 * the signed angle between the line and straight down, and then derives an angular speed from g,
 * that angle and that length. Each Update then turns the ball's transform about the hook position
 * captured in SetObject, around world up, by that speed times dt. The ForceMotion getters here
 * return zero and the setters do nothing, so the pendulum moves only through the transform.
 * SetObject must run before Update, which reads the ball.
 */
using System;
using UnityEngine;

namespace RenlaVia
{
    /// <summary>
    /// 圆锥摆
    /// </summary>
    public class ConicalPendulum : ForceMotion
    {
        /// <summary>
        /// 线长
        /// </summary>
        private float lineLength;
        /// <summary>
        /// 法线方向
        /// </summary>
        private Vector3 faxianFangXiang;

        private float angle;
        /// <summary>
        /// 圆点
        /// </summary>
        private Vector3 yuanDian;

        /// <summary>
        /// 挂钩
        /// </summary>
        private MechanicObject hook;
        /// <summary>
        /// 小球
        /// </summary>
        private MechanicObject xiaoQiu;
        /// <summary>
        /// 挂钩位置
        /// </summary>
        private Vector3 hookPostion;
        /// <summary>
        /// 角速度
        /// </summary>
        private float jiaoSuDu;

        /// <summary>
        /// 得到圆点
        /// </summary>
        /// <returns></returns>
        Vector3 GetYuanDian()
        {
            // The circle's centre lies lineLength·cos(angle) straight below the hook; the angle is
            // stored in degrees and converted to radians here. With length 2 and angle 60° the
            // centre is 1 unit below the hook.
            return lineLength * Mathf.Cos(angle * Mathf.PI / 180) * Vector3.down + hook.GetPosition();
        }

        /// <summary>
        /// 悬线垂直状态下，弦线与Y轴的夹角
        /// </summary>
        /// <returns></returns>
        float xuanXianChuiZhiAngle()
        {
            Vector3 down = Vector3.down;
            Vector3 pendulumLineVector = GetPendulumLineVector().normalized;
            float angleForYAxis = Vector3.Angle(pendulumLineVector, down);
             
            // Vector3.Angle is unsigned (0 to 180), so the sign comes from the line's x component.
            // A ball at x ≤ 0 relative to the hook gets a negative angle.
            if (pendulumLineVector.x > 0)
            {
                return angleForYAxis;
            }
            else
            {
                return -angleForYAxis;
            }
        }

        /// <summary>
        /// 得到弦线
        /// </summary>
        /// <returns></returns>
        Vector3 GetPendulumLineVector()
        {
            return xiaoQiu.GetPosition() - hook.GetPosition();
        }

        public void SetObject(MechanicObject Hook, MechanicObject XiaoQiu)
        {
            this.hook = Hook;
            this.xiaoQiu = XiaoQiu;
            // The pivot is captured once here. Update keeps rotating about this point even if the
            // hook moves afterwards.
            hookPostion = this.hook.GetPosition();
            GetPendulumLineVector();
            lineLength = GetPendulumLineVector().magnitude;
            // A zero-length line, or one hanging straight down, gives zero angle and zero speed.
            // This keeps the formula from dividing by sin(0) or by a zero length.
            if (lineLength == 0 || GetPendulumLineVector().normalized == Vector3.down)
            {
                angle = 0;
                jiaoSuDu = 0;
            }
            else
            {
                angle = xuanXianChuiZhiAngle();
                // At exactly 90° cos is 0, which would make the formula's divisor zero, so the
                // angle is pulled back to 89.9°.
                if (angle == 90)
                {
                    angle = 89.9F;
                }
                
                _ConicalPendulum();
            }
        }

        public float GetZhouQi()
        {
            // T = 2π·√(L·cosθ/g). With L = 1, θ = 60° and g = 9.81 this gives about 1.42 s, which
            // equals 2π divided by the speed from _ConicalPendulum.
            double T = 2 * Math.PI * Math.Sqrt(lineLength * Math.Cos(angle * Mathf.PI / 180) / MechanicEngineConfig.g);
            return (float)T;
        }

        /// <summary>
        /// g·tanθ / (L·sinθ) reduces to g / (L·cosθ), so a negative angle gives the same speed.
        /// With L = 1 and θ = 60°, √(9.81/0.5) ≈ 4.43 rad/s.
        /// </summary>
        public void _ConicalPendulum()
        {
            //圆锥摆公式
            jiaoSuDu = Mathf.Sqrt(MechanicEngineConfig.g * Mathf.Tan(angle * Mathf.PI / 180) / (lineLength * Mathf.Sin(angle * Mathf.PI / 180)));
        }


        internal override void Update(float dt)
        {
            if (xiaoQiu.IsEnable() && angle <= 90)
            {
                // RotateAround takes degrees, so the radians covered this step are converted. For
                // example, 4.43 rad/s over 0.02 s is about 5.08°.
                float rotationValue = jiaoSuDu * dt * 180 / Mathf.PI;
                xiaoQiu.UnityObject.transform.RotateAround(hookPostion, Vector3.up, rotationValue);
            }
        }
        public override Vector3 GetAcceleration()
        {
            return Vector3.zero;
        }

        public override Vector3 GetVelocity()
        {
            return Vector3.zero;
        }

        public override Vector3 GetPosition()
        {
            return Vector3.zero;
        }

        internal override void SetPosition(Vector3 position)
        {
        }

        internal override void SetVelocity(Vector3 velocity)
        {
        }

        internal override void StopMotion()
        {
        }

        internal override void SetAcceleration(Vector3 acceleration)
        {
        }
    }
}
