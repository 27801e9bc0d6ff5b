/*
 * Switches the scene's skybox and the matching sky object from a toggle group. Each Toggle's name
 * serves as the index: turning a toggle on loads the light and sky assets for that name through
 * the AssetBundleLoader. The load callback then sets RenderSettings.skybox and activates the
 * matching child under Env/skys. InitAssetLoader must be called before Start, which loads index
 * "1".
 */
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Common.Log;
using PlayerShellPlugin.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PlayerShellPlugin.Scripts.Widget.ModelUIs
{
	public class ModelBackgroundLightControl : MonoBehaviour
	{
		private ToggleGroup _toggleGroup;
		private AssetBundleLoader _loader;

		public void InitAssetLoader(AssetBundleLoader loader)
		{
			_loader = loader;
			InitBackgroundPosition();
		}
		
		// Use this for initialization
		private void Start()
		{
			_toggleGroup = GetComponent<ToggleGroup>();
			var toggles=_toggleGroup.GetComponentsInChildren<Toggle>();
			foreach (var toggle in toggles)
			{
				// Only a toggle turning on triggers a load, so the previous toggle turning off in
				// the group does nothing.
				toggle.onValueChanged.AddListener(isOn =>
				{
					OnValueChanged(isOn, toggle.name);
				});
			}
			LoadSkybox("1");
		}
		
		private void OnValueChanged(bool isOn, string name)
		{
			if (!isOn) return;
			
			LoadSkybox(name);
		}

		private void LoadSkybox(string name)
		{
			// Toggle "2" requests "light2" and asset "sky2", and "2" is passed back as the index.
			string skyboxlightName = string.Format("light{0}", name);
			string assetName = string.Format("sky{0}", name);

			_loader.GetLightFromAssetBundle(skyboxlightName,assetName, name, LoadSkyboxFinish);
		}
		
		/// <summary>
		/// Deactivates every child of Env/skys and then activates only sky{index}. The skybox gets
		/// a new Material copied from the loaded one, so edits to RenderSettings.skybox leave the
		/// loaded asset unchanged.
		/// </summary>
		private void LoadSkyboxFinish(string index, Object skyboxObj)
		{
			var mSky = GameObject.Find("Env/skys");

			Transform root = mSky.transform;
			for (int i = 0; i < root.childCount; i++)
			{
				Transform tr = root.GetChild(i);
				tr.gameObject.SetActive(false);
			}
			
            RenderSettings.skybox = new Material(skyboxObj as Material);
			Transform target = root.Find("sky" + index);
			target.gameObject.SetActive(true);
		}

		/// <summary>
		/// Shifts the panel left by 120 in full screen and by 22 otherwise, the same amounts
		/// CharacterControlPanel adds on its x.
		/// </summary>
		private void InitBackgroundPosition()
		{
			RectTransform tempRect= ((Transform)transform).gameObject.GetComponent<RectTransform>();
			Vector3 scrollGoPos=tempRect.localPosition;
			PlayerLogger.LogWarning("localPos:"+scrollGoPos);
			if (GlobalValues.CurrentWindowInfo.playerWindowState == PlayerShellCommon.Data.PlayerWindowState.FullScreen)
			{
				tempRect.localPosition = new Vector3(scrollGoPos.x - 120, scrollGoPos.y, scrollGoPos.z);
			}
			else
			{
				tempRect.localPosition = new Vector3(scrollGoPos.x - 22, scrollGoPos.y, scrollGoPos.z);
			}
		}
	}
}
