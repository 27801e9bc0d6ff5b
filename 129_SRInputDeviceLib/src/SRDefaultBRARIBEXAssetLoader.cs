/*
 * Supplies the assets for one input-device profile and is registered as an ISRInputAssetLoader
 * under the key "DefaultBraribexViveInput". The device directory comes from
 * SRVLInputManager.ResFileManager, while the hand skins and the cursor come from shared bundles
 * under its ConfigRootPath through SRAssetBoundleLoader. Every Load method reports its result
 * through the callback rather than a return value. The camera is an empty object built on the
 * spot, and no animation is supplied.
 */
using Autofac;
using System;
using System.IO;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// HTC资源加载器实现
    ///两个手柄
    /// </summary>
    [Register(typeof(ISRInputAssetLoader), "DefaultBraribexViveInput", Singleton = true)]
    public class SRDefaultBRARIBEXAssetLoader : ISRInputAssetLoader
    {
        /// <summary>
        /// Cached device resource directory, filled on the first read of GetDeviceAssetPath.
        /// </summary>
        string deviceAssetPath;

        public string GetDeviceAssetPath
        {
            get
            {
                // The path is requested again whenever the cache is null or empty, so an empty
                // answer from GetDeviceResDataPath is re-queried on every read.
                if (string.IsNullOrEmpty(deviceAssetPath))
                {
                    deviceAssetPath = SRVLInputManager.ResFileManager.GetDeviceResDataPath("BraribexViveInput");
                }

                return deviceAssetPath;
            }
        }

        public string CameraAssetPath
        {
            get
            {
                // Plain concatenation with no separator inserted, so a device path "X/" gives
                // "X/ControllerAb/".
                return GetDeviceAssetPath + "ControllerAb/";
            }
        }

        public string CameraAssetName
        {
            get
            {
                return "[CameraRig].assetbundle";
            }
        }

        public void LoadCameraResource(Action<GameObject> callBack)
        {
            // The object is created at the scene root, so its localPosition is also its world
            // position.
            GameObject obj = new GameObject("CameraModel");
            //偏移10米
            obj.transform.localPosition = new Vector3(10,0,0);
            callBack(obj);
        }

        public void LoadGamePadResource(int handleIndex,Action<GameObject> callBack)
        {
            // Handle index 1 gets the ShouTaoZuo skin. Every other index, including 0 and negative
            // values, gets the ShouTaoYou skin.
            if (handleIndex == 1)
            {
                string path = Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/HandSkin/ShouTaoZuo_skin.assetbundle");
                // When the bundle file is missing, the callback is never invoked and the caller
                // receives nothing for that handle.
                if (File.Exists(path))
                {
                    SRAssetBoundleLoader.Instance.LoadAssetBundle<GameObject>(path, "ShouTaoZuo_skin.assetbundle", (tempGameObject) =>
                    {
                        if (tempGameObject != null)
                        {
                            // The loaded prefab is cloned, and the callback receives the clone
                            // turned 180 degrees about Y. A null load is passed through as null.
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

        public void LoadAnimationResource(Action<Animation> callBack)
        {
            callBack(null);
        }

        public void LoadCursorResource(Action<GameObject> callBack)
        {
            // The cursor comes from a shared CommonPart bundle, and the loaded prefab is cloned
            // before it is handed to the callback.
            SRAssetBoundleLoader.Instance.DownLoadAssetAsync<GameObject>(Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/GuangBiao.assetbundle"), "GuangBiao.assetbundle", (cprefab) =>
            {
                GameObject cursorGo = GameObject.Instantiate(cprefab);
                callBack(cursorGo);
            });
        }
    }
}
