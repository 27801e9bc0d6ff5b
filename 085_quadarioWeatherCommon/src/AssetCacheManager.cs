using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace quadario.Weather.Common
{
    /// <summary>
    /// The IAssetManager the weather builders load through: each ResType is read through the loader as
    /// the asset it names (config kinds as text, textures as Texture2D, the others as the first asset of
    /// their type in a bundle), and each asset loaded is kept by type and id, so a second request is
    /// answered from the cache. Ids that name a local file (WeatherSystemResourceData.ToLocalPath) are read
    /// by the local loader when one is given.
    /// </summary>
    public class AssetCacheManager : IAssetManager
    {
        readonly IAssetLoader _loader;
        readonly IAssetLoader _localLoader;
        readonly Dictionary<string, object> _cache = new Dictionary<string, object>();

        public AssetCacheManager(IAssetLoader loader, IAssetLoader localLoader)
        {
            _loader = loader;
            _localLoader = localLoader;
        }

        public void Load(ResType resType, string resId, Action<AsyncResult<object>> completeCb, Action<float> progressCb = null)
        {
            string key = (int)resType + "|" + resId;
            object cached;
            if (_cache.TryGetValue(key, out cached) && !(cached is UnityEngine.Object && !(UnityEngine.Object)cached))
            {
                completeCb?.Invoke(AsyncResult<object>.GetSuccess(cached));
                return;
            }
            var loader = _localLoader != null && File.Exists(resId) ? _localLoader : _loader;
            Action<AsyncResult, object> done = (result, asset) =>
            {
                if (!result.IsSuccess)
                {
                    completeCb?.Invoke(AsyncResult<object>.GetFailed(result.ErrorMsg));
                    return;
                }
                _cache[key] = asset;
                completeCb?.Invoke(AsyncResult<object>.GetSuccess(asset));
            };
            switch (resType)
            {
                case ResType.TextAsset:
                case ResType.ResConfig:
                case ResType.WeatherModuleConfig:
                case ResType.SkyboxModuleConfig:
                case ResType.StaticSkyConfig:
                case ResType.DynamicSkyConfig:
                case ResType.Other:
                    loader.LoadText(resId, r => done(r, r.Object), progressCb);
                    break;
                case ResType.Weather_Texture:
                    loader.LoadTexture(resId, r => done(r, r.Object), progressCb);
                    break;
                case ResType.CubeMap:
                    LoadFirst<Cubemap>(loader, resId, done, progressCb);
                    break;
                case ResType.Weather_Shader:
                    LoadFirst<Shader>(loader, resId, done, progressCb);
                    break;
                case ResType.AudioClip:
                    LoadFirst<AudioClip>(loader, resId, done, progressCb);
                    break;
                case ResType.Flare:
                    LoadFirst<Flare>(loader, resId, done, progressCb);
                    break;
                default:
                    LoadFirst<GameObject>(loader, resId, done, progressCb);
                    break;
            }
        }

        static void LoadFirst<T>(IAssetLoader loader, string resId, Action<AsyncResult, object> done, Action<float> progressCb) where T : UnityEngine.Object
        {
            loader.LoadAssetBundle<T>(resId, r => done(r, r.IsSuccess ? r.Object[0] : null), progressCb);
        }
    }
}
