/*
 * Contract for loading assets by type and guid, optionally a named part, and delivering an untyped
 * object to the callback; it also loads preview textures and clears or releases cached assets.
 */
using System;

namespace AnimalEditor.Common
{
    public interface IAssetManager
    {
        void Load(AnimalAssetType resType, string guid, Action<object> completeCb, Action<float> progressCb = null);
        void Load(AnimalAssetType resType, string guid, string part, Action<object> completeCb, Action<float> progressCb = null);
        void LoadPreview(AnimalAssetType resType, string guid, Action<UnityEngine.Texture2D> completeCb);
        void ClearCache();
        void ReleaseAssetCache(string resId, AnimalAssetType resType);
    }
}
