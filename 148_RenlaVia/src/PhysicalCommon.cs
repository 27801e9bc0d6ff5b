using UnityEngine;

namespace RenlaVia
{
    /// <summary>
    /// Static helpers: a cylinder's volume is π·r²·h, so r = 1 and h = 2 give about 6.28. Hooke-law
    /// deformation is |F|/k.
    /// </summary>
    public class PhysicalCommon
    {
        /// <summary>
        /// 圆柱体的体积
        /// </summary>
        /// <param name="radius"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static float CalculateCylinderVolume(float radius, float height)
        {
            return Mathf.PI * radius * radius * height;
        }

        /// <summary>
        /// 弹力形变量（弹性系数计算）
        /// </summary>
        /// <returns></returns>
        public static float GetDeformation(Vector3 springForce, float elasticityCoefficien)
        {
            // A zero coefficient logs a message and returns 0. Otherwise a force of magnitude 10
            // with k = 200 gives 0.05.
            if (0 == elasticityCoefficien)
            {
                Debug.Log("elasticityCoefficien can not be zero");
                return 0;
            }
            return springForce.magnitude / elasticityCoefficien;
        }
    }
}
