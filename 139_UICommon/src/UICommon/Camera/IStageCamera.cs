using System;
using UnityEngine;

namespace UICommon.Camera
{
    /// <summary>
    /// 传递Stage相机对象到其他程序，例如布局工具
    /// </summary>
    public interface IStageCamera
    {
        /// <summary>
        /// 相机
        /// </summary>
        UnityEngine.Camera Cameara { get; }

        /// <summary>
        /// 相机创建完成回调
        /// </summary>
        Action<UnityEngine.Camera> OnCreateCameraEvent { get; set; }

        /// <summary>
        /// 销毁
        /// </summary>
        Action<UnityEngine.Camera> OnDestoryCameraEvent { get; set; }
    }
}
