using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    /// <summary>
    /// 射线方法容器
    /// </summary>
    public interface ISRRaycastMethodContainer
    {
        /// <summary>
        /// Raycaster given to each method added to this container.
        /// </summary>
        ISRRaycaster raycaster { get; set; }

        /// <summary>
        /// Methods run in list order, so earlier methods add their hits first.
        /// </summary>
        List<ISRRaycastMethod> raycastMethod { get; }

        /// <summary>
        /// 添加方法
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        ISRRaycastMethod Add(SRRaycastMethodMode mode);

        /// <summary>
        /// 检查是否存在方法
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        bool Contains(SRRaycastMethodMode mode);

        /// <summary>
        /// 移除方法
        /// </summary>
        /// <param name="mode"></param>
        void Remove(SRRaycastMethodMode mode);

        /// <summary>
        /// 移除所有
        /// </summary>
        void RemoveAll();

        /// <summary>
        /// 迭代射线获取射线并返回目标
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="screenPoint"></param>
        /// <param name="distance"></param>
        /// <param name="resultAppendList"></param>
        void ForeachRaycastMethods(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> resultAppendList);
    }
}
