/*
 * Asset loader registered under "DefaultSRPlaystation4Input" that reads its hand skins and cursor
 * from the device's own PlayStation4 folder instead of the shared ConfigRootPath bundles. Camera
 * path and name are empty, and LoadCameraResource instead hands back a new empty GameObject. No
 * animation is supplied. Both handles share one skin bundle, and the second handle's model is made
 * by mirroring.
 */
using Autofac;
using System;
using System.IO;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// PS4资源加载器实现
    ///两个手柄
    /// </summary>
    [Register(typeof(ISRInputAssetLoader), "DefaultSRPlaystation4Input", Singleton = true)]
    public class SRDefaultPS4AssetLoader : ISRInputAssetLoader
    {
        string deviceAssetPath;

        public string GetDeviceAssetPath
        {
            get
            {
                // The directory is cached once non-empty, and both the skin and cursor paths are
                // built on top of it.
                if (string.IsNullOrEmpty(deviceAssetPath))
                {
                    deviceAssetPath = SRVLInputManager.ResFileManager.GetDeviceResDataPath("SRPlaystation4Input");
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

        public void LoadCameraResource(Action<GameObject> callBack)
        {
            // Each call creates another empty object named "CameraModel" at the scene root.
            GameObject obj = new GameObject("CameraModel");
            callBack(obj);
        }

        public void LoadAnimationResource(Action<Animation> callBack)
        {
            callBack(null);
        }

        public void LoadGamePadResource(int handleIndex, Action<GameObject> callBack)
        {
            // Both branches load the same ShouTaoZuo bundle through DownLoadAssetAsync, with no
            // file-existence check first.
            if (handleIndex == 1)
            {
                SRAssetBoundleLoader.Instance.DownLoadAssetAsync<GameObject>(Path.Combine(GetDeviceAssetPath, "PlayStation4/ShouTaoZuo_skin.assetbundle"), "ShouTaoZuo_skin.assetbundle", (tempGameObject) =>
                {
                    if (tempGameObject != null)
                    {
                        tempGameObject = GameObject.Instantiate(tempGameObject);
                        tempGameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
                    }
                    callBack(tempGameObject);
                });
            }
            else
            {
                SRAssetBoundleLoader.Instance.DownLoadAssetAsync<GameObject>(Path.Combine(GetDeviceAssetPath, "PlayStation4/ShouTaoZuo_skin.assetbundle"), "ShouTaoZuo_skin.assetbundle", (tempGameObject) =>
                {
                    if (tempGameObject != null)
                    {
                        tempGameObject = GameObject.Instantiate(tempGameObject);
                        tempGameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
                        // Scale (-1,1,1) mirrors the clone across its local X axis, so one model
                        // serves both handles. Handle 1 keeps the prefab's own scale.
                        tempGameObject.transform.localScale = new Vector3(-1,1,1);
                    }
                    callBack(tempGameObject);
                });
            }
        }

        public void LoadCursorResource(Action<GameObject> callBack)
        {
            // With device path D, the file read is Path.Combine(D,
            // "PlayStation4/GuangBiao.assetbundle"), and the loaded prefab is cloned for the
            // callback.
            SRAssetBoundleLoader.Instance.DownLoadAssetAsync<GameObject>(Path.Combine(GetDeviceAssetPath, "PlayStation4/GuangBiao.assetbundle"), "GuangBiao.assetbundle", (cprefab) =>
            {
                GameObject cursorGo = GameObject.Instantiate(cprefab);
                callBack(cursorGo);
            });
        }

    }
}
