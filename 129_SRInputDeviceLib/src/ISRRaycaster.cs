using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    /// <summary>
    /// SRInput射线器
    /// </summary>
    public interface ISRRaycaster
    {
        /// <summary>
        /// Returns the method added for a mode.
        /// </summary>
        ISRRaycastMethod GetRaycastMethod(SRRaycastMethodMode mode);

        /// <summary>
        /// Creates the containers; call before casting.
        /// </summary>
        void Init();
        /// <summary>
        /// 线段容器
        /// </summary>
        ISRRaySegmentGeneratorContainer segmentContainer { get;  }

        /// <summary>
        /// 射线方法容器
        /// </summary>
        ISRRaycastMethodContainer raycastMethodContainer { get; }

        /// <summary>
        /// A disabled raycaster produces no results.
        /// </summary>
        bool enabled { get; set; }

        //当前射线控制器物体
        GameObject gameObject { get; }


        /// <summary>
        /// 当前射线设备
        /// </summary>
        Camera eventCamera { get; }

        /// <summary>
        /// 基类射线控制器
        /// </summary>
        BaseRaycaster raycaster { get; }


        /// <summary>
        /// 当前点位置、
        /// </summary>
        List<Vector3> HitPoints { get; }

        /// <summary>
        /// SRInput射线控制器——射线分段器
        /// </summary>
        SRRaySegmentGeneratorMode raycastMode { get; set; }



        /// <summary>
        /// 弹射初速度
        /// </summary>
        float velocity { get; set; }


        /// <summary>
        /// 重力加速度
        /// </summary>
        Vector3 gravity { get; set; }


        /// <summary>
        /// 当前射线检索结果--第一个
        /// </summary>
        /// <returns></returns>
        RaycastResult FirstRaycastResult();


        /// <summary>
        /// 射线检索
        /// </summary>
        /// <param name="screenPos"></param>
        void Raycast(Vector3 screenPos);


        /// <summary>
        /// Hits from the latest Raycast, as sorted by the implementation; FirstRaycastResult takes
        /// the first.
        /// </summary>
        List<RaycastResult> RaycastResults { get; }

        /// <summary>
        /// 射线检索距离
        /// </summary>
        float RaycastDistance { get; set; }

        /// <summary>
        /// Callback run when the raycaster is destroyed, so owners can drop references.
        /// </summary>
        void SetDestroyCallback(Action callback);
    }
}
