/*
 * Resolves a resource id to a local file through ResFactory.Instance.GetAssetFile, then hands that
 * path to a LocalLoader for the text, texture or asset-bundle load. The three methods share one
 * pattern: validate the id, report progress 0, then in the lookup callback forward to the local
 * loader with the caller's own callbacks, or log and report failure. After a successful lookup,
 * later progress and completion come from the local loader. On failure the error text is the
 * lookup result's Error, or a generic "load faild" message when no result came back at all.
 */
using System;
using UnityEngine;
using GarreLor;
using quadario.Weather.Common;
using Debug = UnityEngine.Debug;

namespace WeatherModule
{
    public class QuanonexAssetLoader : IAssetLoader
    {
        /// <summary>
        /// One instance is shared by all three methods and receives the caller's callbacks
        /// unchanged.
        /// </summary>
        IAssetLoader _localLoader = new LocalLoader();

        public void LoadText(string resId, Action<AsyncResult<string>> completeCb, Action<float> progressCb = null)
        {
            // Null and empty ids throw at once, before any callback runs; an id of only whitespace
            // passes.
            if (resId == null)
                throw new ArgumentNullException("resId");
            if (resId == string.Empty)
                throw new ArgumentException("resId");
            if (progressCb != null)
                progressCb(0);
            ResFactory.Instance.GetAssetFile(resId, result =>
            {
                // A null result and a result with an empty LocalPath both take the failure branch.
                if (!string.IsNullOrEmpty(result?.LocalPath))
                {
                    _localLoader.LoadText(result.LocalPath, completeCb, progressCb);
                }
                else
                {
                    Debug.LogError(string.Format("{0} load faild", resId));
                    // completeCb is optional; without it a failure leaves only the log line.
                    if (completeCb != null)
                        completeCb(AsyncResult<string>.GetFailed(result==null? string.Format("{0} load faild",resId) : result.Error));
                }
            }, null, false, "SOURCE_FILE");
        }
        public void LoadTexture(string resId, Action<AsyncResult<Texture2D>> completeCb, Action<float> progressCb = null)
        {
            if (resId == null)
                throw new ArgumentNullException("resId");
            if (resId == string.Empty)
                throw new ArgumentException("resId");
            if (progressCb != null)
                progressCb(0);

            ResFactory.Instance.GetAssetFile(resId, result =>
            {
                if (!string.IsNullOrEmpty(result?.LocalPath))
                {
                    _localLoader.LoadTexture(result.LocalPath, completeCb, progressCb);
                }
                else
                {
                    Debug.LogError(string.Format("{0} load faild", resId));
                    if (completeCb != null)
                        completeCb(AsyncResult<Texture2D>.GetFailed(result==null? string.Format("{0} load faild",resId) : result.Error));
                }
            }, null, false, "SOURCE_FILE");
        }

        public void LoadAssetBundle<T>(string resId, Action<AsyncResult<T[]>> completeCb, Action<float> progressCb = null) where T : UnityEngine.Object
        {
            if (resId == null)
                throw new ArgumentNullException("resId");
            if (resId == string.Empty)
                throw new ArgumentException("resId");
            if (progressCb != null)
                progressCb(0);

            // The last GetAssetFile argument is "SOURCE_FILE" for text, textures and most bundle
            // types, but empty when T is exactly GameObject, Shader, Material or Cubemap. The test
            // is type equality, so subclasses of these keep "SOURCE_FILE".
            var encryptedType = "SOURCE_FILE";
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Shader) || typeof(T) == typeof(Material) || typeof(T) == typeof(Cubemap))
                encryptedType = "";

            ResFactory.Instance.GetAssetFile(resId, result =>
            {
                if (!string.IsNullOrEmpty(result?.LocalPath))
                {
                    _localLoader.LoadAssetBundle<T>(result.LocalPath, completeCb, progressCb);
                }
                else
                {
                    Debug.LogError(string.Format("{0} load faild",resId));
                    if (completeCb != null)
                        completeCb(AsyncResult<T[]>.GetFailed(result==null? string.Format("{0} load faild",resId) : result.Error));
                }
            }, null, false, encryptedType);
        }
    }
}
