/*
 * Asset loader registered under "DefaultSRUnityInput" for a profile with no handles. Its camera
 * path and name are empty strings, and camera, animation and gamepad requests all get null
 * straight away.
 */
using Autofac;
using System;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// 电脑资源加载器实现
    ///没有手柄
    /// </summary>
    [Register(typeof(ISRInputAssetLoader), "DefaultSRUnityInput", Singleton = true)]
    public class SRDefaultPCAssetLoader : ISRInputAssetLoader
    {
        string deviceAssetPath;
        public string GetDeviceAssetPath
        {
            get
            {
                if (string.IsNullOrEmpty(deviceAssetPath))
                {
                    // Only the device directory is resolved, from the "SRUnityInput" entry, and it
                    // is cached once the answer is non-empty.
                    deviceAssetPath = SRVLInputManager.ResFileManager.GetDeviceResDataPath("SRUnityInput");
                }

                return deviceAssetPath;
            }
        }

        public string CameraAssetPath
        {
            get { return ""; }
        }

        public string CameraAssetName
        {
            get { return ""; }
        }

        public void LoadAnimationResource(Action<Animation> callBack)
        {
            callBack(null);
        }

        public void LoadCameraResource(Action<GameObject> callBack)
        {
            callBack(null);
        }

        /// <summary>
        /// The callback is left uncalled, so this profile creates no cursor object.
        /// </summary>
        public void LoadCursorResource(Action<GameObject> callBack)
        {
        }

        public void LoadGamePadResource(int handleIndex, Action<GameObject> callBack)
        {
            callBack(null);
        }
    }
}
