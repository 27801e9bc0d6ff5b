/*
 * Loads every Sprite in an asset bundle file as a coroutine and delivers them wrapped in a
 * GroupSprite through OnFinish. The bundle is taken from the bundle manager or created from the
 * file's MD5, and it is released after OnFinish returns. The isAb and atlas arguments are not
 * used.
 */
using NAssetsDatabase.NAssets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NAssetsDatabase.Loader
{
    class GroupSpriteLoader : IAssetLoader
    {
        private readonly IAssetBundleMgr _bundleManager;
        private bool _loading = false;

        public GroupSpriteLoader()
        {
            _bundleManager = Autofac.ResolutionExtensions.Resolve<IAssetBundleMgr>(Autofac.DependencyInjection.Container);
        }

        public event Action<object> OnFinish;

        public IAssetDescription AssetDescription { get; set; }

        public bool IsLoading { get => _loading; }

        public void Load(string path, bool isAb, IAssetAtlas atlas)
        {
            // While a load is in flight, further Load calls return without effect and do not
            // queue.
            if (_loading) return;

            _loading = true;
            Common.Task.CreateTask(LoadAsestBundle(path), true);
        }

        private IEnumerator LoadAsestBundle(string file)
        {
            // Reuses a bundle the manager already tracks; otherwise the file's bytes are read only
            // to compute the MD5 key for a new bundle.
            var bundle = _bundleManager.TryGetAssetBundleByFile(file);
            if (bundle == null)
            {
                var bytes = File.ReadAllBytes(file);
                var md5 = _bundleManager.GetMd5(bytes);
                bundle = _bundleManager.CreateBundle(file, md5);
            }

            // Waits for the bundle's AssetBundle to be available before its sprites are requested.
            yield return bundle.GetAssetBundleAsync(file);
            var request = bundle.AssetBundle.LoadAllAssetsAsync<Sprite>();
            yield return request.isDone;

            List<Sprite> sprites = new List<Sprite>();
            if (request.allAssets?.Length > 0)
                foreach (var it in request.allAssets)
                    sprites.Add(it as Sprite);

            // The flag is cleared before OnFinish, so a handler can start another load; the bundle
            // is released only after the handler returns.
            _loading = false;
            OnFinish?.Invoke(new GroupSprite(sprites));
            bundle.Release();
        }
    }
}
