/*
 * Asset loader registered under "DefaultMinoLixPCVRInput" for a two-handle profile. It names
 * "PCVRCamera.assetbundle" inside the cached device directory as the camera bundle, but
 * LoadCameraResource and LoadAnimationResource both answer null. Hand skins and the cursor are
 * loaded from shared bundles under ConfigRootPath, cloned, and delivered through the callbacks.
 */
using Autofac;
using System;
using System.IO;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// PCVR模式资源加载器实现 htcvive
    ///两个手柄
    /// </summary>
    [Register(typeof(ISRInputAssetLoader), "DefaultMinoLixPCVRInput", Singleton = true)]
    public class SRDefaultPCVRAssetLoader : ISRInputAssetLoader
    {
        string deviceAssetPath;

        public string CameraAssetName
        {
            get { return "PCVRCamera.assetbundle"; }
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
                // The lookup runs on first use and again on any later read while the cached value
                // is still null or empty.
                if (string.IsNullOrEmpty(deviceAssetPath))
                {
                    deviceAssetPath = SRVLInputManager.ResFileManager.GetDeviceResDataPath("MinoLixPCVRInput");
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
            // The cursor prefab from the shared CommonPart bundle is cloned before it reaches the
            // callback.
            SRAssetBoundleLoader.Instance.DownLoadAssetAsync<GameObject>(Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/GuangBiao.assetbundle"), "GuangBiao.assetbundle", (cprefab) =>
            {
                GameObject cursorGo = GameObject.Instantiate(cprefab);
                callBack(cursorGo);
            });
        }

        public void LoadGamePadResource(int handleIndex, Action<GameObject> callBack)
        {
            // Only index 1 maps to ShouTaoZuo, and every other value falls through to ShouTaoYou.
            if (handleIndex == 1)
            {
                string path = Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/HandSkin/ShouTaoZuo_skin.assetbundle");
                // If the file is absent, neither a load nor the callback happens for this handle.
                if (File.Exists(path))
                {
                    SRAssetBoundleLoader.Instance.LoadAssetBundle<GameObject>(path, "ShouTaoZuo_skin.assetbundle", (tempGameObject) =>
                    {
                        if (tempGameObject != null)
                        {
                            // A non-null prefab is cloned and turned 180 degrees about Y. The
                            // callback receives either that clone or null.
                            tempGameObject = GameObject.Instantiate(tempGameObject);
                            tempGameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
                        }
                        
                        callBack(tempGameObject);
                    });
                }
            }
            else
            {
                string path = Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/HandSkin/ShouTaoYou_skin.assetbundle");
                if (File.Exists(path))
                {
                    SRAssetBoundleLoader.Instance.LoadAssetBundle<GameObject>(path, "ShouTaoYou_skin.assetbundle", (tempGameObject) =>
                    {
                        if (tempGameObject != null)
                        {
                            tempGameObject = GameObject.Instantiate(tempGameObject);
                            tempGameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
                        }

                        callBack(tempGameObject);
                    });
                }
            }
            
        }
    }
}
