/*
 * Contract for loading raw assets by resource id (bytes, text, textures, asset bundles, shaders
 * and audio clips), with the result handed to a completion callback and optional progress reported
 * as a float. LoadAssetBundle is generic over a reference type, audio clips are requested by URL,
 * and ClearLoadCache takes the asset type along with the id.
 */
using System;

namespace AnimalEditor.Common
{
    public interface IAssetLoader
    {
        void LoadBytes(string resId, Action<byte[]> completeCb, Action<float> progressCb = null);
        void LoadText(string resId, Action<string> completeCb, Action<float> progressCb = null);
        void LoadTexture(string resId, Action<UnityEngine.Texture2D> completeCb, Action<float> progressCb = null);
        void LoadAssetBundle<T>(string resId, Action<T> completeCb, Action<float> progressCb = null) where T : class;
        void LoadShader(string resId, Action<UnityEngine.Shader> completeCb, Action<float> progressCb = null);
        void LoadAudioClip(string url, Action<UnityEngine.AudioClip> completeCb, Action<float> progressCb = null);
        void ClearLoadCache(string resId, AnimalAssetType type);
    }
}
