/*
 * Loads plug-in assets through an IAssetLoader and keeps each result in memory under a key made of
 * its type and id. Load first answers from the cache, then joins a load already running for the
 * same key, and only otherwise starts a new one. LoadFromLoader picks the loader call by asset
 * type. Its completion fills the cache and notifies the first caller, then every waiter.
 * ReleaseAssetCache and ClearCache drop entries, so the next Load fetches the asset again.
 */
using System;
using System.Collections.Generic;
using AnimalEditor.Common;
using UnityEngine;

namespace AnimalModule
{
    /// <summary>
    /// The plug-in's asset manager over its loader (ResMulitLoader): each asset type is loaded the way
    /// it is stored (configs as text, models, clips and D-maps from bundles, textures, shaders,
    /// sounds, raw bytes) and kept by type and id, so a second load of one asset hands back the same
    /// object (with ReferenceIsNew false) until its cache entry is released. Loads of an asset still on
    /// its way wait for it. A failed load hands back a load info without asset and keeps nothing.
    /// </summary>
    public class AssetCacheManager : IAssetManager
    {
        readonly IAssetLoader _loader;
        /// <summary>
        /// Holds loaded assets by Key. Only non-null results are stored.
        /// </summary>
        readonly Dictionary<string, object> _cache = new Dictionary<string, object>();
        /// <summary>
        /// Holds the keys with a load in progress, each with the callbacks of later callers waiting
        /// on it. An entry exists from the start of a load until its completion runs.
        /// </summary>
        readonly Dictionary<string, List<Action<object>>> _pending = new Dictionary<string, List<Action<object>>>();

        public AssetCacheManager(IAssetLoader loader)
        {
            _loader = loader;
        }

        /// <summary>
        /// The same id under two types gives two entries, for example Skin/abc and Skeleton/abc.
        /// </summary>
        static string Key(AnimalAssetType type, string guid)
        {
            return type + "/" + guid;
        }

        public void Load(AnimalAssetType resType, string guid, Action<object> completeCb, Action<float> progressCb = null)
        {
            Load(resType, guid, null, completeCb, progressCb);
        }

        public void Load(AnimalAssetType resType, string guid, string part, Action<object> completeCb, Action<float> progressCb = null)
        {
            // A null or empty id is answered at once with no asset and is never cached.
            if (string.IsNullOrEmpty(guid))
            {
                completeCb?.Invoke(new LoadAssetInfo { ResId = guid });
                return;
            }
            var key = Key(resType, guid);
            object cached;
            if (_cache.TryGetValue(key, out cached))
            {
                // A cache hit reports full progress once and marks the reference as not new.
                progressCb?.Invoke(1f);
                completeCb?.Invoke(new LoadAssetInfo { Asset = cached, ResId = guid, ReferenceIsNew = false });
                return;
            }
            List<Action<object>> waiting;
            if (_pending.TryGetValue(key, out waiting))
            {
                // A waiter gets no progress reports and has ReferenceIsNew false, even when the
                // shared load fails and the asset is null.
                waiting.Add(asset => completeCb?.Invoke(new LoadAssetInfo { Asset = asset, ResId = guid, ReferenceIsNew = false }));
                return;
            }
            // The key goes into _pending before the loader is called. A loader that completes
            // synchronously still finds it, and Loads made in the meantime queue up instead of
            // starting a second load.
            _pending.Add(key, new List<Action<object>>());
            LoadFromLoader(resType, guid, asset =>
            {
                // The entry is removed before any callback runs. A callback that calls Load again
                // for this key therefore hits the cache or, after a failure, starts a fresh load.
                var others = _pending[key];
                _pending.Remove(key);
                if (asset != null) _cache[key] = asset;
                else Debug.LogError(string.Format("Load {0} {1} failed", resType, guid));
                // Only the caller that started the load sees ReferenceIsNew true, and only on
                // success.
                completeCb?.Invoke(new LoadAssetInfo { Asset = asset, ResId = guid, ReferenceIsNew = asset != null });
                foreach (var other in others) other(asset);
            }, progressCb);
        }

        void LoadFromLoader(AnimalAssetType type, string guid, Action<object> done, Action<float> progress)
        {
            switch (type)
            {
                case AnimalAssetType.AnimalResourceConfig:
                case AnimalAssetType.AnmialConfig:
                case AnimalAssetType.SkeletonConfig:
                case AnimalAssetType.MaterialConfig:
                case AnimalAssetType.SkinConfig:
                case AnimalAssetType.SlotItemConfig:
                case AnimalAssetType.DecalConfig:
                case AnimalAssetType.PopulationConfig:
                case AnimalAssetType.FormationConfig:
                case AnimalAssetType.AnimationStateMachineConfig:
                case AnimalAssetType.ModelConfig:
                    // Empty text counts as a failure, so an empty config is neither cached nor
                    // passed on as a value.
                    _loader.LoadText(guid, text => done(string.IsNullOrEmpty(text) ? null : text), progress);
                    break;
                case AnimalAssetType.Skeleton:
                case AnimalAssetType.Skin:
                case AnimalAssetType.SlotItem:
                    _loader.LoadAssetBundle<GameObject>(guid, go => done(go), progress);
                    break;
                case AnimalAssetType.AnimationClip:
                    _loader.LoadAssetBundle<AnimationClip>(guid, clip => done(clip), progress);
                    break;
                case AnimalAssetType.AnimationClipArray:
                    _loader.LoadAssetBundle<AnimationClip[]>(guid, clips => done(clips), progress);
                    break;
                case AnimalAssetType.Texture2D:
                case AnimalAssetType.TextureNormal:
                case AnimalAssetType.TextureFront:
                case AnimalAssetType.TextureSide:
                case AnimalAssetType.AnmialPreview:
                case AnimalAssetType.AnmialResourcePreview:
                    _loader.LoadTexture(guid, tex => done(tex), progress);
                    break;
                case AnimalAssetType.TextureAssetbundle:
                    _loader.LoadAssetBundle<Texture2D>(guid, tex => done(tex), progress);
                    break;
                case AnimalAssetType.Shader:
                case AnimalAssetType.ToolShader:
                    _loader.LoadShader(guid, shader => done(shader), progress);
                    break;
                case AnimalAssetType.AnimalAudioClip:
                    _loader.LoadAudioClip(guid, clip => done(clip), progress);
                    break;
                case AnimalAssetType.BinTexture:
                    _loader.LoadBytes(guid, bytes => done(bytes), progress);
                    break;
                // The D-map types and every unlisted type fall through to loading a plain Unity
                // object from a bundle.
                case AnimalAssetType.Dmap:
                case AnimalAssetType.DmapAssetbundle:
                case AnimalAssetType.DmapSOAssetbundle:
                case AnimalAssetType.BodyDMap:
                case AnimalAssetType.HeadDMap:
                default:
                    _loader.LoadAssetBundle<UnityEngine.Object>(guid, asset => done(asset), progress);
                    break;
            }
        }

        public void LoadPreview(AnimalAssetType resType, string guid, Action<Texture2D> completeCb)
        {
            // Previews go straight to the loader, bypassing the cache and the pending list.
            // resType is not used.
            _loader.LoadTexture(guid, completeCb);
        }

        public void ClearCache()
        {
            _cache.Clear();
        }

        /// <summary>
        /// Only the entry under this type is dropped. The loader's own cache for the id is cleared
        /// too, so the next Load fetches it anew.
        /// </summary>
        public void ReleaseAssetCache(string resId, AnimalAssetType resType)
        {
            _cache.Remove(Key(resType, resId));
            _loader.ClearLoadCache(resId, resType);
        }
    }

    /// <summary>
    /// The shaders of the plug-in by name: the shader resource config (fetched once, by the id
    /// `StreamingAssets/AnimalModule/ShaderConfig_release.ini` holds) names each shader's resource id.
    /// </summary>
    public class ShaderLoader
    {
        static ShaderLoader _instance;
        /// <summary>
        /// The instance is created on first access and shared by all callers.
        /// </summary>
        public static ShaderLoader Instance { get { return _instance ?? (_instance = new ShaderLoader()); } }

        /// <summary>True once a shader config was read.</summary>
        public static bool Inited { get; private set; }

        readonly Dictionary<string, string> _guids = new Dictionary<string, string>();
        public string ConfigId { get; private set; }

        /// <summary>
        /// Each call replaces the whole name table, and shaders without a name are skipped. A
        /// repeated name keeps the last entry's id. A null config empties the table and leaves
        /// Inited false.
        /// </summary>
        public void Init(string configId, ShaderResourceConfig config)
        {
            ConfigId = configId;
            _guids.Clear();
            if (config?.ShaderList != null)
            {
                foreach (var shader in config.ShaderList)
                {
                    if (!string.IsNullOrEmpty(shader.Name)) _guids[shader.Name] = shader.Guid;
                }
            }
            Inited = config != null;
        }

        /// <summary>The resource id of the shader of that name, or null.</summary>
        public string GetGuidByName(string name)
        {
            string guid;
            // A null name returns null instead of reaching the dictionary lookup, which would
            // throw.
            return name != null && _guids.TryGetValue(name, out guid) ? guid : null;
        }
    }
}
