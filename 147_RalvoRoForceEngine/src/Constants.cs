using RalvoRo.ForceEngine;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// 质量/力学/光三大模块使用的常量定义
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 默认重力加速度
        /// </summary>
        public const float g = 9.81f;

        /// <summary>
        /// 默认空气阻力
        /// </summary>
        public const float airDrag = 0f;

        /// <summary>
        /// 场景json配置文件夹
        /// </summary>
        public const string COFIGFILEPATH = "/Config/";

        /// <summary>
        /// 最大质量
        /// </summary>
        public const float MAXMASS = 999999;

        /// <summary>
        /// unity提供的Joint求解器的建议值
        /// </summary>
        public const int JOINT_SOLVER_ITERATIONS = 16;

        /// <summary>
        /// 如果场景是有边界的，在生成物体的时候需要根据这个值生成墙壁
        /// </summary>
        public const float WALL_THICKNESS = 1f;//墙壁厚度

        /// <summary>
        /// 如果场景是有边界的，在生成物体的时候需要根据这个值生成墙壁
        /// </summary>
        public const float WALL_WIDTH = 20f;//场景范围
    }
}
