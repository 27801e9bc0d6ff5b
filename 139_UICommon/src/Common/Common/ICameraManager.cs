using System;
using UnityEngine;

namespace Common.Common
{
    /// <summary>
    /// 相机管理
    /// </summary>
    public interface ICameraManager
    {
        /// <summary>
        /// The managed camera; OnCameraChangeEvent is the event declared for its changes.
        /// </summary>
        Camera Camera { get; set; }

        /// <summary>
        /// 相机改变事件
        /// </summary>
        event Action<Camera> OnCameraChangeEvent;
    }
}
