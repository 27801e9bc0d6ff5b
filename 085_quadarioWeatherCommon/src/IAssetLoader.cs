using System;
using UnityEngine;

namespace quadario.Weather.Common
{
    /// <summary>
    /// Reads one resource (by id or by path, as the loader takes them) as text, as a texture or as
    /// the assets of type T in an asset bundle.
    /// </summary>
    public interface IAssetLoader
    {
        void LoadText(string resId, Action<AsyncResult<string>> completeCb, Action<float> progressCb = null);

        void LoadTexture(string resId, Action<AsyncResult<Texture2D>> completeCb, Action<float> progressCb = null);

        void LoadAssetBundle<T>(string resId, Action<AsyncResult<T[]>> completeCb, Action<float> progressCb = null) where T : UnityEngine.Object;
    }
}
