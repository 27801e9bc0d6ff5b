using UnityEngine;
namespace RenlaVia
{
/// <summary>
///气压强
/// </summary>
    public class YaQiang : MechanicComponent
    {
        /// <summary>
        /// 计算压强
        /// </summary>
        /// <param name="density">空气密度</param>
        ///<param name="height">高度（单位 米）</param>
        public float GetYaQiangValue(float density,float height)
        {
            // Pressure p = ρ·g·h. A density of 1.29, g 9.8 and a height of 10 give about 126.
            return density * MechanicEngineConfig.g * height;
        }
    }
}
