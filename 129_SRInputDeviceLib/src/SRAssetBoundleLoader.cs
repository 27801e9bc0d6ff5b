/*
 * Loads one asset from an asset bundle on local disk in a coroutine and hands it to a callback.
 * The public Load methods only start a DownloadAsset coroutine on a lazily created singleton
 * component. Each DownloadAsset checks its arguments and that the file exists, then requests the
 * bundle through a file URL. It loads one asset, unloads the bundle while keeping loaded objects,
 * and then calls back. The callback gets null when a check fails, no asset matches or loading
 * throws.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class SRAssetBoundleLoader : MonoBehaviour
{
	private const string Headstr = "file:///";

	private static SRAssetBoundleLoader _instance;

	public static SRAssetBoundleLoader Instance
	{
		get
		{
			// The singleton is created on first access, on a new GameObject kept across scene
			// loads, so coroutines started on it survive scene changes.
			if (_instance == null)
			{
				GameObject gameObject = new GameObject("AssetBoundleLoader");
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				_instance = gameObject.AddComponent<SRAssetBoundleLoader>();
			}
			return _instance;
		}
	}

	public void LoadAssetBundleInStreamAsset<T>(string path, string abName, Action<T> action) where T : UnityEngine.Object
	{
		StartCoroutine(DownloadAsset(path, abName, action));
	}

	public void LoadAssetBundle<T>(string path, Action<T> action) where T : UnityEngine.Object
	{
		StartCoroutine(DownloadAsset(path, action));
	}

	public void LoadAssetBundle<T>(string path, string abName, Action<T> action) where T : UnityEngine.Object
	{
		StartCoroutine(DownloadAsset(path, abName, action));
	}

	public void DownLoadAssetAsync<T>(string path, string assetname, Action<T> callBack) where T : class
	{
		StartCoroutine(DownloadAsset(path, assetname, callBack));
	}

	/// <summary>
	/// The given name is the bundle file name, and GetAssetName turns it into the asset name by
	/// dropping the .assetbundle suffix.
	/// </summary>
	public IEnumerator DownloadAsset<T>(string path, string assetname, Action<T> callBack) where T : class
	{
		if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(assetname))
		{
			Debug.LogError("Error: The value of path or assetname is null or empty.");
			callBack(null);
			yield break;
		}
		if (!IsAssetboundleResExist(path))
		{
			Debug.LogError("Error: The asset boundle file is not Exist.");
			callBack(null);
			yield break;
		}
		T t = null;
		using (UnityWebRequest request = UnityWebRequest.GetAssetBundle("file:///" + path))
		{
			yield return request.SendWebRequest();
			try
			{
				AssetBundle assetBundle = (request.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
				string assetName = GetAssetName(assetname);
				if (assetName != null)
				{
					t = assetBundle.LoadAsset(assetName) as T;
				}
				// Passing false frees the bundle but leaves the loaded asset usable for the
				// callback.
				assetBundle.Unload(unloadAllLoadedObjects: false);
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: " + ex.Message);
			}
		}
		callBack(t);
	}

	/// <summary>
	/// With no name given, this takes the first asset whose lowercase name contains .prefab,
	/// .shader or .mat, in the order GetAllAssetNames returns them.
	/// </summary>
	public IEnumerator DownloadAsset<T>(string path, Action<T> callBack) where T : class
	{
		if (string.IsNullOrEmpty(path))
		{
			Debug.LogError("Error: The value of path or assetname is null or empty.");
			callBack(null);
			yield break;
		}
		if (!IsAssetboundleResExist(path))
		{
			Debug.LogError("Error: The asset boundle file is not Exist.");
			callBack(null);
			yield break;
		}
		T t = null;
		using (UnityWebRequest request = UnityWebRequest.GetAssetBundle("file:///" + path))
		{
			yield return request.SendWebRequest();
			try
			{
				AssetBundle assetBundle = (request.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
				string assetName = null;
				string[] allAssetNames = assetBundle.GetAllAssetNames();
				foreach (string candidate in allAssetNames)
				{
					if (candidate.ToLower().Contains(".prefab") || candidate.ToLower().Contains(".shader") || candidate.ToLower().Contains(".mat"))
					{
						assetName = candidate;
						break;
					}
				}
				if (assetName != null)
				{
					t = assetBundle.LoadAsset(assetName) as T;
				}
				assetBundle.Unload(unloadAllLoadedObjects: false);
			}
			catch (Exception ex)
			{
				Debug.LogError("Error: " + ex.Message);
			}
		}
		callBack(t);
	}

	/// <summary>
	/// Strips a trailing .assetbundle and keeps any inner dots: "a.b.assetbundle" gives "a.b" and
	/// "x.assetbundle" gives "x". The match is case-sensitive, and any other name logs an error and
	/// returns null.
	/// </summary>
	private static string GetAssetName(string name)
	{
		if (name.Contains(".") && name.Split('.')[name.Split('.').Length - 1].Equals("assetbundle"))
		{
			string[] array = name.Split('.');
			if (array.Length == 2)
			{
				return array[0];
			}
			if (array.Length > 2)
			{
				string text = "";
				for (int i = 0; i < array.Length - 1; i++)
				{
					if (i < array.Length - 2)
					{
						text = text + array[i] + ".";
					}
					else
					{
						text += array[i];
					}
				}
				return text;
			}
		}
		else
		{
			Debug.LogError($"Error: Wrong asset name: \"{name}\".");
		}
		return null;
	}

	private static bool IsAssetboundleResExist(string path)
	{
		return File.Exists(path);
	}
}
