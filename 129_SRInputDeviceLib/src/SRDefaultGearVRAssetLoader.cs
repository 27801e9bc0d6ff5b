/*
 * Asset loader registered under "DefaultGearInput" that supplies only a cursor. Camera, animation
 * and gamepad requests are answered at once with null. The camera bundle name is fixed, and its
 * path is the device directory cached from ResFileManager.
 */
using Autofac;
using System;
using System.IO;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Gear资源加载器实现
    ///一个手柄
    /// </summary>
    [Register(typeof(ISRInputAssetLoader), "DefaultGearInput", Singleton = true)]
    public class SRDefaultGearVRAssetLoader : ISRInputAssetLoader
    {
        string deviceAssetPath;

        public string CameraAssetName
        {
            get { return "GameCamera.assetbundle"; }
        }

        public string CameraAssetPath
        {
            get
            {
                return GetDeviceAssetPath;
            }
        }

        public string GetDeviceAssetPath
        {
            get
            {
                // The directory is cached after the first non-empty answer, and a null or empty
                // answer is requested again on the next read.
                if (string.IsNullOrEmpty(deviceAssetPath))
                {
                    deviceAssetPath = SRVLInputManager.ResFileManager.GetDeviceResDataPath("GearInput");
                }

                return deviceAssetPath;
            }
        }

        public void LoadAnimationResource(Action<Animation> callBack)
        {
            callBack(null);
        }

        public void LoadCameraResource(Action<GameObject> callBack)
        {
            callBack(null);
        }

        public void LoadCursorResource(Action<GameObject> callBack)
        {
            // 加载干净的cursor预设
            SRAssetBoundleLoader.Instance.DownLoadAssetAsync<GameObject>(Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/GuangBiao.assetbundle"), "GuangBiao.assetbundle", (cprefab) =>
            {
                // The cursor prefab from the shared CommonPart bundle is cloned, and the callback
                // receives the clone.
                GameObject cursorGo = GameObject.Instantiate(cprefab);
                callBack(cursorGo);
            });
        }

        public void LoadGamePadResource(int handleIndex, Action<GameObject> callBack)
        {
            // Every handle index receives null synchronously, so this profile has no gamepad
            // model.
            callBack(null);
        }
    }
}
