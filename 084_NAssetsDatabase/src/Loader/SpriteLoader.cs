/*
 * Loads one Sprite as a coroutine, either from a loose image file through WWW or from an asset
 * bundle, and passes the result to OnFinish. In the bundle path, AssetDescription.Asset selects a
 * named sprite; when it is empty, the first sprite in the bundle is taken. Dependencies come from
 * the Autofac container, and the _loading flag blocks overlapping loads on the same instance.
 */
using System;
using System.Collections;
using System.IO;
using Autofac;
using NAssetsDatabase.Assets;
using NAssetsDatabase.NAssets;
using UnityEngine;

namespace NAssetsDatabase.Loader
{
    class SpriteLoader : IAssetLoader
    {
        private Common.Task _task;

        private readonly ISpriteFactory _spriteFactory;
        private readonly IAssetBundleMgr _bundleManager;
        private bool _loading = false;

        public SpriteLoader()
        {
            var cont = DependencyInjection.Container;
            _spriteFactory = cont.Resolve<ISpriteFactory>();
            _bundleManager = cont.Resolve<IAssetBundleMgr>();
        }

        public event Action<object> OnFinish;

        public IAssetDescription AssetDescription { get; set; }

        public bool IsLoading { get => _loading; }

        public void Load(string path, bool isAb, IAssetAtlas atlas)
        {
            // While a load is in flight, further Load calls return without effect.
            if (_loading) return;

            _loading = true;
            // The atlas is used only for file loads; bundle sprites keep the pivot and border they
            // were built with.
            if (isAb)
                _task = new Common.Task(LoadAsestBundle(path), true);
            else
                _task = new Common.Task(LoadAsync(path, atlas), true);
        }

        private IEnumerator LoadAsync(string path, IAssetAtlas atls)
        {
            string exter = Path.GetExtension(path);
            // Inside an iterator, this throw happens when the task first advances, not when Load
            // is called.
            if (string.IsNullOrEmpty(exter))
                throw new ArgumentNullException("exter");

            string url = "file:///" + path;
            var www = new WWW(url);
            yield return www;

            // Cleared whether or not the download failed.
            _loading = false;

            Sprite sp = null;
            // On a download error, sp stays null and OnFinish receives null.
            if (string.IsNullOrEmpty(www.error))
            {
                var texture = www.texture;
                sp = _spriteFactory.Create(texture, atls);
                sp.name = Path.GetFileName(path);
            }
            www.Dispose();

            OnFinish?.Invoke(sp);
        }

        private IEnumerator LoadAsestBundle(string file)
        {
            // Reuses a tracked bundle; otherwise the MD5 of the file's bytes keys a newly created
            // bundle.
            var bundle = _bundleManager.TryGetAssetBundleByFile(file);
            if (bundle == null)
            {
                var bytes = File.ReadAllBytes(file);
                var md5 = _bundleManager.GetMd5(bytes);
                bundle = _bundleManager.CreateBundle(file, md5);
            }

            yield return bundle.GetAssetBundleAsync(file);
            var ab = bundle.AssetBundle;

            Sprite sprite = null;
            // With no asset name set, the first sprite in the bundle is used, and a bundle without
            // sprites throws.
            if (string.IsNullOrEmpty(AssetDescription?.Asset))
            {
                var request = ab.LoadAllAssetsAsync<Sprite>();
                yield return request.isDone;

                if (request.allAssets.Length > 0)
                    sprite = request.allAssets[0] as Sprite;

                if (null == sprite)
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    throw new ArgumentNullException("AssetBundleLoader Load Objet is null, file: " + file + ", name: " + name);
                }
            }
            else
            {
                // A named sprite that is not in the bundle leaves sprite null, and OnFinish then
                // receives null.
                var request = ab.LoadAssetAsync<Sprite>(AssetDescription.Asset);
                yield return request.isDone;
                sprite = request.asset as Sprite;
            }

            // The flag is cleared before OnFinish, so a handler can start another load; the bundle
            // is released after the handler returns.
            _loading = false;
            OnFinish?.Invoke(sprite);
            bundle.Release();
        }
    }
}
