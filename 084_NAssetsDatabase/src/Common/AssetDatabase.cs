/*
 * Keeps a cache of NAsset objects keyed by description identifier, and separately loads and caches
 * builtin UI sprites from Unity Resources. The callback form of GetAsset returns a cached asset at
 * once; otherwise it asks the NDR asset factory to load, checks that the local file exists, then
 * builds and caches the asset through IAssetFactory. DestroyAsset and Reset are the only paths
 * that shrink the cache. Datas exposes the same dictionary object, so other holders see every add
 * and removal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NAssetsDatabase.Assets;
using NAssetsDatabase.Loader;
using NAssetsDatabase.NAssets;
using UnityEngine;

namespace NAssetsDatabase.Common
{
    class AssetDatabase : IAssetDatabase
    {
        private readonly IAssetFactory _factory;
        /// <summary>
        /// Assigned only in the parameterless constructor, from the Autofac container; the
        /// two-argument constructor leaves it null.
        /// </summary>
        private readonly INdrAssetFactory _ndrAssetFactory;
        private readonly IAssetLoadManager _loaderMgr;

        /// <summary>
        /// Cache keyed by IAssetDescription.Identifier; it holds at most one NAsset per identifier,
        /// since Dictionary.Add rejects duplicate keys.
        /// </summary>
        private readonly Dictionary<string, NAsset> _dict = new Dictionary<string, NAsset>();

        private readonly Dictionary<string, object> _dictBuiltinResources = new Dictionary<string, object>();
        /// <summary>
        /// Maps builtin keys from NStandardBuiltinResources to file names; only its keys are read,
        /// by IsBuiltinResource, and the file names are not used in the code shown here.
        /// </summary>
        private readonly Dictionary<string, string> _dictBuiltinResourcesTable = new Dictionary<string, string>();

        public AssetDatabase() : this(
            NAssetDependencyInjection.Resove<IAssetFactory>(),
            NAssetDependencyInjection.Resove<IAssetLoadManager>())
        {
            _dictBuiltinResourcesTable = new Dictionary<string, string> {
                {NStandardBuiltinResources.UISprite,"UISprite.png" },
                {NStandardBuiltinResources.Background,"Background.png" },
                {NStandardBuiltinResources.InputFieldBackground,"InputFieldBackground.png" },
                {NStandardBuiltinResources.Knob, "Knob.png" },
                {NStandardBuiltinResources.Checkmark, "Checkmark.png" },
                {NStandardBuiltinResources.DropdownArrow, "DropdownArrow.png" },
                {NStandardBuiltinResources.UIMask, "UIMask.png" },
            };

            _ndrAssetFactory = Autofac.ResolutionExtensions.Resolve<INdrAssetFactory>(Autofac.DependencyInjection.Container);

            NAssetResources.Initialize();
        }

        public AssetDatabase(
            IAssetFactory factory,
            IAssetLoadManager loaderMgr)
        {
            _factory = factory;
            _loaderMgr = loaderMgr;
        }

        public void GetAsset<T>(IAssetDescription description, Action<NAsset> handler)
        {
            var asset = GetAsset(description);
            if (asset != null)
            {
                handler?.Invoke(asset);
            }
            else
            {
                // Cache miss: the result arrives asynchronously, so the handler runs from the
                // loader callback rather than before GetAsset returns.
                _ndrAssetFactory.Load(description, (assetRes) =>
                {
                    if (assetRes != null)
                    {
                        // The loaded path is written back into the description before the
                        // existence check, so the caller's description is changed even when the
                        // check throws.
                        description.LocalPath = assetRes.Path;
                        if (!File.Exists(description.LocalPath))
                            throw new FileNotFoundException("LocalPath");

                        // Checked again because another request for the same identifier may have
                        // filled the cache while this load ran; calling Add on an existing key
                        // would throw.
                        _dict.TryGetValue(description.Identifier, out asset);
                        if (asset == null)
                        {
                            asset = _factory.Create<T>(description);
                            asset.Atlas = assetRes.Atlas;

                            _dict.Add(description.Identifier, asset);
                        }
                    }

                    // When assetRes is null, asset is still null from the cache miss, so the
                    // handler receives null.
                    handler?.Invoke(asset);
                });
            }
        }

        public NAsset GetAsset(IAssetDescription description)
        {
            NAsset asset = null;
            _dict.TryGetValue(description.Identifier, out asset);
            return asset;
        }

        public T GetAsset<T>(string identifier) where T : class
        {
            NAsset asset = null;
            if (_dict.TryGetValue(identifier, out asset))
            {
                // Returns null both when the identifier is missing and when Source is not a T.
                return asset.Source as T;
            }

            return null;
        }

        #region Builtin Resources

        public bool IsBuiltinResource(string relactivePath)
        {
            return _dictBuiltinResourcesTable.ContainsKey(relactivePath);
        }

        public T GetBuiltinResource<T>(string asset) where T : class
        {
            object source = null;
            _dictBuiltinResources.TryGetValue(asset, out source);
            if (source == null)
            {
                // For example, the key "Builtin/Knob" is loaded from Resources as
                // "GUIFactory/Builtin/Knob". It is always loaded as a Sprite, so a T that is not
                // compatible yields null.
                string relactor = "GUIFactory/" + asset;
                source = Resources.Load<Sprite>(relactor);
                // Failed loads are not cached, so a missing resource is retried on each call.
                if (source != null)
                    _dictBuiltinResources.Add(asset, source);
            }

            return source as T;
        }

        #endregion

        public void DestroyAsset(NAsset asset)
        {
            if (asset == null)
                return;

            // The asset is destroyed before it is removed from the cache, and the removal uses the
            // asset's own Identifier.
            asset.Destroy();
            _dict.Remove(asset.Identifier);
        }

        public void Reset()
        {
            // Pending loaders are aborted before release, so that no callback from them adds
            // entries while the cache is being emptied.
            _loaderMgr?.AbortAll();
            using (var ns = _dict.GetEnumerator())
            {
                while (ns.MoveNext())
                    ns.Current.Value.Release();
            }

            _dict.Clear();
        }

        /// <summary>
        /// The live cache, not a copy; NAssetCollector enumerates it directly.
        /// </summary>
        public Dictionary<string, NAsset> Datas => _dict;
    }
}
