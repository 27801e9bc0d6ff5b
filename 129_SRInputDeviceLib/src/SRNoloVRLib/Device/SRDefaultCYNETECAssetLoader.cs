/*
 * Supplies this device's resources as a registered singleton asset loader: the camera manager
 * bundle, left and right glove skins, and the cursor. Each is loaded through SRAssetBoundleLoader
 * and returned by callback. The camera path comes from the resource manager's device path, while
 * glove and cursor bundles sit under the config root. LoadAnimationResource calls back with null
 * at once.
 */
using Autofac;
using SRInputDeviceLib;
using System;
using System.IO;
using UnityEngine;

namespace SRNoloVRLib.Device
{
	[Register(typeof(ISRInputAssetLoader), "SRDefaultCYNETECAssetLoader", Singleton = true)]
	public class SRDefaultCYNETECAssetLoader : ISRInputAssetLoader
	{
		public const string CAMERA_ASSET_NAME = "cynetec_manager.assetbundle";

		public const string LEFT_GLOVE_PATH = "SRInputDeviceLib/CommonPart/HandSkin/ShouTaoZuo_skin.assetbundle";

		public const string RIGHT_GLOVE_PATH = "SRInputDeviceLib/CommonPart/HandSkin/ShouTaoYou_skin.assetbundle";

		public const string LEFT_GLOVE_NAME = "ShouTaoZuo_skin.assetbundle";

		public const string RIGHT_GLOVE_NAME = "ShouTaoYou_skin.assetbundle";

		public const string CURSOR_PATH = "SRInputDeviceLib/CommonPart/GuangBiao.assetbundle";

		public const string CURSOR_NAME = "GuangBiao.assetbundle";

		private string _deviceAssetPath;

		/// <summary>
		/// The device path is resolved once and cached. An empty result is fetched again on the
		/// next read.
		/// </summary>
		public string GetDeviceAssetPath
		{
			get
			{
				if (string.IsNullOrEmpty(_deviceAssetPath))
				{
					_deviceAssetPath = SRVLInputManager.ResFileManager.GetDeviceResDataPath("MinoLixCYNETECInput");
				}
				return _deviceAssetPath;
			}
		}

		public string CameraAssetPath => GetDeviceAssetPath;

		public string CameraAssetName => "cynetec_manager.assetbundle";

		public void LoadCameraResource(Action<GameObject> callBack)
		{
			// The two parts are joined by plain concatenation, so the device path must end with a
			// separator. This no-name overload takes the bundle's first prefab, shader or
			// material.
			string assetname = CameraAssetPath + CameraAssetName;
			SRAssetBoundleLoader.Instance.LoadAssetBundle(assetname, delegate(GameObject go)
			{
				callBack?.Invoke(go);
			});
		}

		public void LoadGamePadResource(int handleIndex, Action<GameObject> callBack)
		{
			// Handle 1 loads the left glove and 2 the right. Any other value, or a missing file,
			// means the callback is never invoked.
			if (handleIndex == 1)
			{
				string path = Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/HandSkin/ShouTaoZuo_skin.assetbundle");
				if (File.Exists(path))
				{
					SRAssetBoundleLoader.Instance.LoadAssetBundle(path, "ShouTaoZuo_skin.assetbundle", delegate(GameObject tempGameObject)
					{
						if (tempGameObject != null)
						{
							// The loaded prefab is cloned into the scene and turned 180 degrees
							// about Y; a failed load passes null through.
							tempGameObject = UnityEngine.Object.Instantiate(tempGameObject);
							tempGameObject.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
						}
						callBack?.Invoke(tempGameObject);
					});
				}
			}
			else if (handleIndex == 2)
			{
				string path = Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/HandSkin/ShouTaoYou_skin.assetbundle");
				if (File.Exists(path))
				{
					SRAssetBoundleLoader.Instance.LoadAssetBundle(path, "ShouTaoYou_skin.assetbundle", delegate(GameObject tempGameObject)
					{
						if (tempGameObject != null)
						{
							tempGameObject = UnityEngine.Object.Instantiate(tempGameObject);
							tempGameObject.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
						}
						callBack?.Invoke(tempGameObject);
					});
				}
			}
		}

		public void LoadCursorResource(Action<GameObject> callBack)
		{
			// The prefab is instantiated before the callback, so each call yields a new cursor
			// object.
			SRAssetBoundleLoader.Instance.DownLoadAssetAsync(Path.Combine(SRVLInputManager.ResFileManager.ConfigRootPath, "SRInputDeviceLib/CommonPart/GuangBiao.assetbundle"), "GuangBiao.assetbundle", delegate(GameObject cprefab)
			{
				GameObject obj = UnityEngine.Object.Instantiate(cprefab);
				callBack(obj);
			});
		}

		public void LoadAnimationResource(Action<Animation> callBack)
		{
			callBack(null);
		}
	}
}
