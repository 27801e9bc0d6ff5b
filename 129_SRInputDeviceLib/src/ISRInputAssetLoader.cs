using System;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// 资源加载路径接口
    /// </summary>
    public interface ISRInputAssetLoader
    {
        /// <summary>
        /// Paths and names used to find camera and device assets.
        /// </summary>
        string GetDeviceAssetPath { get; }

        string CameraAssetPath { get; }

        string CameraAssetName { get; }

        /// <summary>
        /// 加载主摄像机
        /// </summary>
        /// <param name="callBack"></param>
        void LoadCameraResource(Action<GameObject> callBack);

        /// <summary>
        /// 加载手柄
        /// </summary>
        /// <param name="handleIndex"></param>
        /// <param name="callBack"></param>
        void LoadGamePadResource(int handleIndex, Action<GameObject> callBack);

        /// <summary>
        /// 加载光标
        /// </summary>
        /// <param name="callBack"></param>
        void LoadCursorResource(Action<GameObject> callBack);

        /// <summary>
        /// 加载动画
        /// </summary>
        /// <param name="callBack"></param>
        void LoadAnimationResource(Action<Animation> callBack);
    }
}
