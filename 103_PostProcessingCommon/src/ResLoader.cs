/*
 * Loads textures, shaders, compute shaders, raw bytes and text from local files, implementing
 * IAssetLoader by reading asset bundles. Every public load starts with LoadWWW, which prefixes the
 * platform file protocol to the path and hands the finished WWW to a callback. Bundle loads then
 * pass the bytes to the private LoadAssetBundle coroutine. That coroutine hashes the bytes with
 * MD5, so concurrent requests for identical bytes share one bundle load through the static
 * callback table. Results arrive through callbacks, with null standing for a failed or empty load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace PostProcessing.Common
{
    public class ResLoader : IAssetLoader
    {
        /// <summary>
        /// URL scheme prefix, set once in the constructor and prepended verbatim to every path, so
        /// paths must not carry their own scheme.
        /// </summary>
        private string _fileProtocol;


        private AssetDataCache _assetDataCache;


        public ResLoader()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer: //File IOS
                    _fileProtocol = "file:///";
                    break;
                case RuntimePlatform.Android: //File Android
                    _fileProtocol = "file://";
                    break;
                case RuntimePlatform.WebGLPlayer: //File WebGL
                    _fileProtocol = "file:///";
                    break;
                case RuntimePlatform.WindowsPlayer: //File Windows
                case RuntimePlatform.WindowsEditor:
                default:
                    _fileProtocol = "file:///";
                    break;
            }
            Debug.Log(" ResLoader _fileProtocol:" + _fileProtocol);
            _assetDataCache = new AssetDataCache();
        }

        ~ResLoader()
        {
            if (_assetDataCache != null)
            {
                _assetDataCache = null;
            }
        }

        /// <summary>
        /// A null or empty error string counts as success; any error message counts as failure.
        /// </summary>
        bool CheckWWW(WWW www)
        {
            if (String.IsNullOrEmpty(www.error))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Coroutine that requests _fileProtocol + path, reports progress while waiting and then
        /// calls completeCb with the WWW whether or not it failed, so each caller runs CheckWWW
        /// itself.
        /// </summary>
        IEnumerator LoadWWW(string path, Action<WWW> completeCb, Action<float> progressCb = null)
        {
            var www = new WWW(_fileProtocol + path);
            Debug.Log("new LoadWWW:" + www.url);
            CoroutineHelper.Instance.Repeate(() =>
            {
                if (progressCb != null)
                {
                    progressCb.Invoke(www.progress);
                }
                return www.isDone;
            }, 0);
            yield return www;
            if (completeCb != null)
                completeCb.Invoke(www);
        }

        /// <summary>
        /// Static table of pending bundle loads shared by all ResLoader instances, keyed by the MD5
        /// of the bundle bytes; each value is a multicast delegate holding every waiting caller's
        /// callback.
        /// </summary>
        static Dictionary<string, Action<object>> _assetbundleLoadDict = new Dictionary<string, Action<object>>();

        IEnumerator LoadAssetBundle<T>(byte[] bytes, Action<T> completeCb) where T : class
        {
            // Wraps the typed callback so it fits the object-typed table; because of the as cast,
            // a caller whose T differs from the delivered object's type receives null.
            var completeCallback = new Action<object>((obj) =>
            {
                if (completeCb != null)
                    completeCb.Invoke(obj as T);
            });

            // BitConverter.ToString renders the 16 hash bytes as uppercase hex pairs joined by
            // hyphens, 47 characters in all.
            var md5Code = BitConverter.ToString(_md5.ComputeHash(bytes));
            // If identical bytes are already loading, this call only adds its callback and ends;
            // the first coroutine delivers its result, produced for its own T, to every waiter.
            if (_assetbundleLoadDict.ContainsKey(md5Code))
            {
                _assetbundleLoadDict[md5Code] += completeCallback;
            }
            else
            {
                _assetbundleLoadDict.Add(md5Code, completeCallback);
                // 读取AssetBundle
                AssetBundleCreateRequest loadAsync = AssetBundle.LoadFromMemoryAsync(bytes);
                yield return loadAsync;
                var ab = loadAsync.assetBundle;
                if (ab)
                {
                    //从AssetBundle加载资源
                    var assetType = typeof (T).IsArray ? typeof (T).GetElementType() : typeof (T);
                    // For an array T such as Texture2D[] the bundle is queried for Texture2D;
                    // otherwise it is queried for T itself.
                    var bundleRequest = ab.LoadAllAssetsAsync(assetType);
                    yield return bundleRequest;
                    // Unload(false) releases the bundle but keeps the assets already loaded from
                    // it, so they remain usable by the callbacks.
                    ab.Unload(false);
                    // The callbacks are fetched and the entry is removed before any of them runs,
                    // so a callback that requests the same bytes starts a fresh load instead of
                    // joining this finished one.
                    var callback = _assetbundleLoadDict[md5Code];
                    _assetbundleLoadDict.Remove(md5Code);
                    if (bundleRequest.allAssets.Length > 0)
                    {
                        // For array T, all loaded assets are copied into a new array of the
                        // element type, so three textures give a Texture2D[3]; for any other T
                        // only the first asset is passed.
                        if (typeof (T).BaseType == typeof (Array))
                        {
                            var assets = Array.CreateInstance(typeof (T).GetElementType(), bundleRequest.allAssets.Length);
                            Array.Copy(bundleRequest.allAssets, assets, assets.Length);
                            callback(assets);
                        }
                        else
                        {
                            callback(bundleRequest.allAssets[0]);
                        }
                    }
                    else
                    {
                        // A bundle with no assets of the requested type yields null to every
                        // waiter.
                        callback(null);
                    }
                }
                else
                {
                    // A bundle that fails to open also clears its entry and yields null, so later
                    // requests can retry.
                    var callback = _assetbundleLoadDict[md5Code];
                    _assetbundleLoadDict.Remove(md5Code);
                    callback(null);
                }
            }
        }

        /// <summary>
        /// Static hasher used only to build keys for the pending-load table.
        /// </summary>
        static MD5 _md5 = new MD5CryptoServiceProvider();

        #region -----------------------------协程中加载-------------------------------------

        /// <summary>
        /// Reads the file at path and then loads an asset bundle from its bytes; a request error or
        /// null bytes gives completeCb default(T), which is null because T is a class. Progress
        /// covers only the file read, not the bundle decoding.
        /// </summary>
        public void LoadAssetBundle<T>(string path, Action<T> completeCb, Action<float> progressCb = null) where T : class
        {
            CoroutineHelper.Instance.StartCoroutine(LoadWWW(path, (www) =>
            {
                if (CheckWWW(www))
                {
                    // 读取bytes
                    var bytes = www.bytes;
                    if (bytes != null)
                    {
                        // 读取AssetBundle
                        CoroutineHelper.Start(LoadAssetBundle(bytes, completeCb));
                    }
                    else
                    {
                        if (completeCb != null)
                            completeCb.Invoke(default(T));
                    }
                }
                else
                {
                    if (completeCb != null)
                        completeCb.Invoke(default(T));
                }
            }, progressCb));

        }

        public void LoadTexRes(string path, Action<Texture2D> completeCb, Action<float> progressCb = null)
        {
            CoroutineHelper.Instance.StartCoroutine(LoadWWW(path, (www) =>
            {
                if (CheckWWW(www))
                {
                    if (completeCb != null)
                        completeCb.Invoke(www.texture);
                }
                else
                {
                    if (completeCb != null)
                        completeCb.Invoke(null);
                }
            }, progressCb));
        }

        /// <summary>
        /// Passes the raw file bytes, or null when the request reports an error.
        /// </summary>
        public void LoadBytes(string path, Action<byte[]> completeCb, Action<float> progressCb = null)
        {
            CoroutineHelper.Start(LoadWWW(path, (www) =>
            {
                if (CheckWWW(www))
                {
                    if (completeCb != null)
                        completeCb.Invoke(www.bytes);
                }
                else
                {
                    if (completeCb != null)
                        completeCb.Invoke(null);
                }
            }, progressCb));
        }


        /// <summary>
        /// Passes the file contents as text, or null when the request reports an error.
        /// </summary>
        public void LoadText(string path, Action<string> completeCb, Action<float> progressCb = null)
        {
            CoroutineHelper.Start(LoadWWW(path, (www) =>
            {
                if (CheckWWW(www))
                {
                    if (completeCb != null)
                        completeCb.Invoke(www.text);
                }
                else
                {
                    if (completeCb != null)
                        completeCb.Invoke(null);
                }
            }, progressCb));
        }

        #endregion





		#region 载入外部资源

		/// <summary>
		/// 根据指定的AssetBundle路径和名称载入Texture
		/// </summary>
		public void LoadTexture(string path, Action<Texture2D> completeCb, Action<float> progressCb = null)
		{
			// Serves IAssetLoader.LoadTexture by treating resId as the bundle file path; the
			// bundle's first Texture2D, or null, reaches completeCb.
			LoadAssetBundle<Texture2D>(path,(tex)=>
			{
				if(tex!=null)
				{
					if(completeCb!=null)
						completeCb.Invoke(tex);
				}
				else
				{
					if(completeCb!=null)
						completeCb.Invoke(null);
				}
			},progressCb);
		}

		/// <summary>
		/// 根据指定的AssetBundle路径和名称载入Texture
		/// </summary>
		public void LoadTextures(string path, Action<Texture2D[]> completeCb, Action<float> progressCb = null)
		{
			// Receives every Texture2D in the bundle as one array, in the order the bundle returns
			// them, or null if the bundle holds none or fails to load.
			LoadAssetBundle<Texture2D[]>(path,(tex)=>
			{
				if(tex!=null)
				{
					if(completeCb!=null)
						completeCb.Invoke(tex);
				}
				else
				{
					if(completeCb!=null)
						completeCb.Invoke(null);
				}
			},progressCb);
		}

		/// <summary>
		/// 根据指定的AssetBundle路径和名称载入Shader
		/// </summary>
		public void LoadShader(string path, Action<Shader> completeCb, Action<float> progressCb = null)
		{
			// Passes the bundle's first Shader, or null when the file or bundle load fails or the
			// bundle holds no shader.
			LoadAssetBundle<Shader>(path,(sdr)=>
			{
				if(sdr!=null)
				{
					if(completeCb!=null)
						completeCb.Invoke(sdr);
				}
				else
				{
					if(completeCb!=null)
						completeCb.Invoke(null);
				}
			},progressCb);
		}

        /// <summary>
        /// Follows the same path as LoadShader but queries the bundle for ComputeShader assets.
        /// </summary>
        public void LoadComputeShader(string path, Action<ComputeShader> completeCb, Action<float> progressCb = null)
        {
            LoadAssetBundle<ComputeShader>(path, (sdr) =>
            {
                if (sdr != null)
                {
                    if (completeCb != null)
                        completeCb.Invoke(sdr);
                }
                else
                {
                    if (completeCb != null)
                        completeCb.Invoke(null);
                }
            }, progressCb);
        }

		/// <summary>
		/// Loads a plain image file rather than a bundle through LoadTexRes, and takes no progress
		/// callback.
		/// </summary>
		public void LoadSrcTexture(string path, Action<Texture2D> completeCb)
		{
			LoadTexRes(path,(tex)=>
			{
				if(tex!=null)
				{
					if(completeCb!=null)
						completeCb.Invoke(tex);
				}
				else
				{
					if(completeCb!=null)
						completeCb.Invoke(null);
				}
			});
		}
		#endregion
    }
}
