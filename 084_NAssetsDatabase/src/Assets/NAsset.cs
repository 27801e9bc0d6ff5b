/*
 * Base wrapper for a loadable asset. It keeps the file path, a reference count and the loaded
 * Source, and delivers Source to callbacks registered per bind target. GetAsset checks that the
 * file exists, asks the subclass for a loader via SetLoader and registers the callback. It then
 * either starts the loader or, with no loader, reports the preset Source at once. OnLoadFinished
 * stores the result, unhooks the loader, removes it from the load manager, calls each pending
 * callback and empties the list.
 */
using NAssetsDatabase.Common;
using NAssetsDatabase.Loader;
using Newtonsoft.Json;
using NAssetsDatabase.NAssets;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace NAssetsDatabase.Assets
{
    /// <summary>
    /// 基础资源类，用于统一各类资源的加载接口,用于传递给NGIface
    /// </summary>
    public abstract class NAsset
    {
        public string Identifier { get; set; }

        public string LinkIdentifier { get; set; }
        
        /// <summary>
        /// True when a link identifier is set; null or empty counts as not offline.
        /// </summary>
        public bool IsOffline
        {
            get
            {
                return !string.IsNullOrEmpty(LinkIdentifier);
            }
        }

        /// <summary>
        /// Assetbudnle支持情况判断
        /// </summary>
        [JsonIgnore]
        public bool IsAssetBundle { get; private set; }

        public string AbsolutePath { get; set; }

        /// <summary>
        /// When all of instance return the asset, release it from memory.
        /// </summary>
        public int RefCount { get; set; }

        public IAssetAtlas Atlas { get; set; }

        public IAssetDescription Description { get; set; }

        /// <summary>
        /// The loaded object, or for loader-less subclasses a data object their constructor sets.
        /// </summary>
        public object Source;

        private readonly IAssetLoadManager _loaderMgr;
        
        public IAssetLoader Loader { get; protected set; }

        /// <summary>
        /// One callback per bind target; binding the same target again replaces its earlier
        /// callback.
        /// </summary>
        private readonly Dictionary<object,Action<object>> _dictBindActions = new Dictionary<object,Action<object>>();
        
        protected NAsset(string identifier, string absolutePath):this(identifier, absolutePath,NAssetDependencyInjection.Resove<IAssetLoadManager>())
        {

        }

        protected NAsset(string identifier,string absolutePath, IAssetLoadManager loaderMgr)
        {
            AbsolutePath = absolutePath;

            Identifier = identifier;

            // Starts at one for the creator of the asset.
            RefCount = 1;

            _loaderMgr = loaderMgr;

            var ext = Path.GetExtension(absolutePath);

            // Only the exact lowercase extensions .ab and .assetbundle mark a bundle; for example
            // "a/b.AB" does not.
            IsAssetBundle = ext != null && (ext.Equals(".ab") || ext.Equals(".assetbundle"));
        }

        protected NAsset(IAssetDescription description):this(description.Identifier,description.LocalPath)
        {

        }
        
        /// <summary>
        /// The base version only drops the reference; subclasses holding engine objects override it
        /// to free them.
        /// </summary>
        protected virtual void ReleaseMemory()
        {
            Source = null;
        }
        
        /// <summary>
        /// get loader
        /// </summary>
        /// <returns></returns>
        protected IAssetLoader GetLoader<T>()  where T : new()
        {
            // Loaders are keyed by the description's identifier, so Description must already be
            // set, as AssetFactory's description overload does.
            return _loaderMgr.GetLoader<T>(Description.Identifier);
        }

        /// <summary>
        /// 异步方式获取资源
        /// </summary>
        /// <param name="bindTarget"></param>
        /// <param name="handler"></param>
        public virtual void GetAsset(object bindTarget, Action<object> handler)
        {
            // Checked before the callback is registered, so a missing file leaves no pending
            // handler.
            if (!File.Exists(AbsolutePath)) throw new FileNotFoundException("NAsset GetAsset file not exit!");
            
            SetLoader();

            AddTargetBindHandler(bindTarget, handler);

            if (Loader != null)
            {
                Loader.AssetDescription = Description;
                // Subscribed before Load so that a loader finishing synchronously still reaches
                // OnLoadFinished.
                Loader.OnFinish += OnLoadFinished;
                Loader.Load(AbsolutePath, IsAssetBundle, Atlas);
                return;
            }

            // Subclasses with an empty SetLoader end here and hand back the Source they built,
            // synchronously.
            OnLoadFinished(Source);
        }

        void AddTargetBindHandler(object bindTarget, Action<object> handler)
        {
            if (_dictBindActions.ContainsKey(bindTarget))
            {
                _dictBindActions[bindTarget] = handler;
                return;
            }
            
            _dictBindActions.Add(bindTarget, handler);
        }

        public void RemoveTargetBindHandler(object bindTarget)
        {
            if (!_dictBindActions.ContainsKey(bindTarget)) return;
            
            _dictBindActions.Remove(bindTarget);
        }

        protected abstract void SetLoader();

        public virtual void Destroy()
        {
            // Refuses while more than one holder counts on the asset. At one or below it frees
            // memory and fires pending callbacks with null.
            if (RefCount > 1)
            {
                throw new NotSupportedException("NAsset Destroy not supported as RefCount is not equal one ,current count is "+ RefCount);
            }
            ReleaseMemory();

            OnLoadFinished(null);
        }

        void OnLoadFinished(object o)
        {
            Source = o;

            if (Loader != null) Loader.OnFinish -= OnLoadFinished;

            // Also reads Description.Identifier, so a null Description throws here.
            _loaderMgr?.RemoveLoader(Description.Identifier);

            // The values are copied to an array first so that a callback removing a bind target
            // does not break enumeration.
            var arrs = _dictBindActions.Values.ToArray();
            foreach (var action in arrs)
            {
                if (action == null)
                {
                    continue;
                }
                action(Source);
            }

            // Cleared after the calls, so each registered callback fires at most once per load.
            _dictBindActions.Clear();
        }

        public void Release()
        {
            // -1 marks the asset released; unlike Destroy, pending callbacks are dropped without
            // being called.
            RefCount = -1;
            ReleaseMemory();
            if (Loader != null) Loader.OnFinish -= OnLoadFinished;
            _dictBindActions.Clear();
        }
    }
}
