/*
 * Simulates two pendulums that swing about their hooks and collide. SetObject measures each rope
 * length and starting angle from the current positions. Update then integrates each angle step by
 * step and rotates xiaoQiu around its hook, keeping the direction of the last step. On a
 * collision, collisionEnter rebuilds both speeds from energy, merges them by momentum and turns
 * the result back into angular velocities. Pendulum is a struct, so the code writes through
 * pendulum1 and pendulum2 directly rather than through copies.
 */
using UnityEngine;
namespace RenlaVia
{
public class PengzhuangPendulum : ForceCollider
{
    #region 成员
    /// <summary>
    /// 碰撞单摆
    /// </summary>
    public struct Pendulum
    {
        /// <summary>
        /// 钩子
        /// </summary>
        public MechanicObject hook;
        /// <summary>
        /// 小球
        /// </summary>
        public MechanicObject xiaoQiu;
        /// <summary>
        /// 旋转轴
        /// </summary>
        public Vector3 rotationAxis;
        /// <summary>
        /// 支点到重心的距离
        /// </summary>
        public float lengthOfPendulum;
        /// <summary>
        /// 初始角度
        /// </summary>
        public float chuShiAngle;
        /// <summary>
        /// 角速度
        /// </summary>
        public float angularVelocity;
        public Vector3 xiaoqiuLocation;
        /// <summary>
        /// 线速度方向
        /// </summary>
        public Vector3 xianVelocityDirect;
    }
    private Pendulum pendulum1;
    private Pendulum pendulum2;
    private float energyLoss;
    #endregion
    
    #region 实现父类接口
    internal override ICollisionEvent MakeCollisionEvent()
    {
        return new PengzhuangPendulumCollisionEvent(Owner);
    }
    #endregion
    #region 公开方法
    /// <summary>
    /// 配置碰撞单摆的参数
    /// </summary>
    public void SetObject(MechanicObject Hook1,MechanicObject XiaoQiu1,MechanicObject Hook2,MechanicObject XiaoQiu2,float EnergyLoss)
    {
        pendulum1.hook = Hook1;
        pendulum1.xiaoQiu = XiaoQiu1;
        pendulum2.hook = Hook2;
        pendulum2.xiaoQiu = XiaoQiu2;
        this.energyLoss = EnergyLoss;
        // SetParameter reads the current positions, so the hooks and xiaoQiu objects must already
        // be placed where the swing starts.
        SetParameter();
    }

    //设置模块参数
    private void SetParameter()
    {
        //绳长
        pendulum1.lengthOfPendulum = CalculateVector(pendulum1).magnitude;
        // The swing is locked to the z axis. The starting angle is unsigned: 0 means hanging
        // straight down, and it can go up to 180.
        pendulum1.rotationAxis = new Vector3(0, 0, 1);
        pendulum1.chuShiAngle = CalculateCurrentAngle(pendulum1);
        pendulum1.angularVelocity = 0;
        pendulum1.xiaoqiuLocation = pendulum1.xiaoQiu.GetPosition();

        //绳长
        pendulum2.lengthOfPendulum = CalculateVector(pendulum2).magnitude;
        pendulum2.rotationAxis = new Vector3(0, 0, 1);
        pendulum2.chuShiAngle = CalculateCurrentAngle(pendulum2);
        pendulum2.angularVelocity = 0;
        pendulum2.xiaoqiuLocation = pendulum2.xiaoQiu.GetPosition();  
    }
    
    #endregion
    #region 内部方法
    
    /// <summary>
    /// 计算绳的矢量
    /// </summary>
    private Vector3 CalculateVector(Pendulum pendulum)
    {
        return pendulum.xiaoQiu.GetPosition() - pendulum.hook.GetPosition();
    }

    /// <summary>
    /// 获取当前角度
    /// </summary>
    private float CalculateCurrentAngle(Pendulum pendulum)
    {
        Vector3 ropeToXiaoQiu = CalculateVector(pendulum);
        return Vector3.Angle(Vector3.down, ropeToXiaoQiu);
    }

    #endregion
    #region 继承来的方法
    
    /// <summary>
    /// 更新钩子方块两个单运动
    /// </summary>
    internal override void Update(float dt)
    {
        if (isStartRun())
        {
            float sinAngle1 = GetCurrentSinOfAngle(pendulum1);
            // Angular acceleration is g times the signed sine divided by the length. The sign from
            // GetCurrentSinOfAngle makes it pull back toward hanging straight down.
            float angularAcceleration = MechanicEngineConfig.g * sinAngle1 / pendulum1.lengthOfPendulum;
            pendulum1.angularVelocity = pendulum1.angularVelocity + angularAcceleration * dt;
            // Angular velocity is in radians per second, but RotateAround takes degrees: 1 rad/s
            // with dt 0.02 gives about 1.146 degrees.
            float deltaAngle = pendulum1.angularVelocity * dt * 180 / 3.1415927f;
    
            pendulum1.xiaoQiu.UnityObject.transform.RotateAround(pendulum1.hook.GetPosition(), pendulum1.rotationAxis, deltaAngle);
            // The normalized displacement of this step stands in for the direction of linear
            // velocity that collisionEnter uses.
            pendulum1.xianVelocityDirect = (pendulum1.xiaoQiu.GetPosition() - pendulum1.xiaoqiuLocation).normalized;
            pendulum1.xiaoqiuLocation = pendulum1.xiaoQiu.GetPosition();

            float sinAngle2 = GetCurrentSinOfAngle(pendulum2);
            float angularAcceleration2 = MechanicEngineConfig.g * sinAngle2 / pendulum2.lengthOfPendulum;
            pendulum2.angularVelocity = pendulum2.angularVelocity + angularAcceleration2 * dt;
            float deltaAngle2 = pendulum2.angularVelocity * dt * 180 / 3.1415927f;
             Debug.LogError("小球2的角度增加" + deltaAngle2);
            Debug.LogError("pendulum2.rotationAxis" + pendulum2.rotationAxis);

            pendulum2.xiaoQiu.UnityObject.transform.RotateAround(pendulum2.hook.GetPosition(), new Vector3(0,0,1), deltaAngle2);
            pendulum2.xianVelocityDirect = (pendulum2.xiaoQiu.GetPosition() - pendulum2.xiaoqiuLocation).normalized;
            pendulum2.xiaoqiuLocation = pendulum2.xiaoQiu.GetPosition();

        }
    }

    private bool isStartRun()
    {
        // Both pendulums advance only when both xiaoQiu objects are enabled, all hooks and xiaoQiu
        // are set, and both starting angles are at most 90 degrees.
        if(pendulum1.xiaoQiu.IsEnable()&&pendulum1.chuShiAngle <= 90 && pendulum1.hook != null && pendulum1.xiaoQiu != null
            && pendulum2.xiaoQiu.IsEnable() && pendulum2.chuShiAngle <= 90 && pendulum2.hook != null && pendulum2.xiaoQiu != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private float GetCurrentSinOfAngle(Pendulum pendulum)
    {
        Vector3 xiaoqiu2huak = (pendulum.xiaoQiu.GetPosition() - pendulum.hook.GetPosition()).normalized;
        // For a rope displaced by angle θ, the cross product of down with the unit rope vector has
        // length sin θ along the axis. Negating it opposes the displacement: one displaced toward
        // +x returns -sin θ.
        return -Vector3.Dot(Vector3.Cross(Vector3.down, xiaoqiu2huak), pendulum.rotationAxis);
    }
    

    public void collisionEnter(MechanicObject colForceObject,Collision collision)
    {
        if (colForceObject == pendulum1.xiaoQiu|| colForceObject == pendulum2.xiaoQiu)
        {
            //求碰撞前小球的速度
            double vel2hook1 = Mathf.Sqrt(2 * 9.8f * pendulum1.lengthOfPendulum * (1 - Mathf.Cos(pendulum1.chuShiAngle * Mathf.Deg2Rad)));
            double vel2hook2 = Mathf.Sqrt(2 * 9.8f * pendulum2.lengthOfPendulum * (1 - Mathf.Cos(pendulum2.chuShiAngle * Mathf.Deg2Rad)));

            Vector3 xinvec1 = (float)vel2hook1 * pendulum1.xianVelocityDirect;
            Vector3 xinvec2 = (float)vel2hook2 * pendulum2.xianVelocityDirect;
            //动量守恒定理得出碰撞后小球的速度。
            Vector3[] vecitys = getVectory(xinvec1, pendulum1.xiaoQiu.GetMass(), xinvec2, pendulum2.xiaoQiu.GetMass());
            //计算碰撞后两小球的角速度。
            pendulum1.angularVelocity = Vector3.Dot(vecitys[0], Vector3.Cross(pendulum1.rotationAxis, CalculateVector(pendulum1).normalized)) / pendulum1.lengthOfPendulum;
            pendulum2.angularVelocity = Vector3.Dot(vecitys[1], Vector3.Cross(pendulum2.rotationAxis, CalculateVector(pendulum2).normalized)) / pendulum2.lengthOfPendulum;
        }
    }

    #region 计算碰撞后两小球的速度
    /// <summary>
    /// 计算碰撞后两小球的速度
    /// </summary>
    /// <param name="vecity1">小球1的速度</param>
    /// <param name="mass1">小球1的质量</param>
    /// <param name="vecity2">小球2的速度</param>
    /// <param name="mass2">小球2的质量</param>
    public Vector3[] getVectory(Vector3 vecity1,float mass1,Vector3 vecity2,float mass2)
    {
        Debug.Log("mass1碰撞前速度"+vecity1.magnitude);
        Debug.Log("mass2碰撞前速度" + vecity2.magnitude);

        float mass12 = (mass1 +mass2) ;
        // Both bodies leave with the same mass-weighted average velocity, as in a fully inelastic
        // collision. Masses 1 and 1 with (2,0,0) and (0,0,0) give (1,0,0) each. A combined mass of
        // zero divides by zero.
        Vector3 afterlVec3 = (mass1 * vecity1 + mass2 * vecity2) / mass12;
        Vector3[] temp = new Vector3[] { afterlVec3, afterlVec3 };
        
        Debug.Log("mass1碰撞后速度" + afterlVec3.magnitude);
        Debug.Log("mass2碰撞后速度" + afterlVec3.magnitude);
        return temp;
    }
    #endregion
    #endregion
}
}
