/*
 * Caches one IAssetLoader per identifier, creating it from T on first request. Validation runs
 * only on a cache miss. AbortAll drops every cached loader and aborts TaskQueue.
 */
using System;
using System.Collections.Generic;
using NAssetsDatabase.Common;

namespace NAssetsDatabase.Loader
{
    class AssetLoaderManager : IAssetLoadManager
    {
        private readonly Dictionary<string, IAssetLoader> _dict = new Dictionary<string, IAssetLoader>();

        public IAssetLoader GetLoader<T>(string identifier) where T : new()
        {
            IAssetLoader loader = null;
            _dict.TryGetValue(identifier, out loader);
            // A cached loader is returned as is, even when it was created from a different T.
            if (loader != null)
                return loader;
            else
            {
                if (string.IsNullOrEmpty(identifier))
                {
                    throw new ArgumentException("AssetLoaderManager GetLoader<T> with argument is bad!");
                }

                // The new() constraint still admits structs, so value types are rejected
                // explicitly here.
                if (typeof(T).IsValueType)
                {
                    throw new NotSupportedException("AssetLoaderManager GetLoader<T> with T is a value type! ");
                }

                if (!typeof(IAssetLoader).IsAssignableFrom(typeof(T)))
                {
                    throw new NotSupportedException("AssetLoaderManager GetLoader<T> with T does not implement implemention of IAssetLoader! ");
                }

                // Because of the IsAssignableFrom check above, the as cast cannot produce null
                // here.
                loader = new T() as IAssetLoader;
                _dict.Add(identifier, loader);
                return loader;
            }
        }

        public void RemoveLoader(string identifier)
        {
            _dict.Remove(identifier);
        }

        public int Count { get => _dict.Count; }

        public void AbortAll()
        {
            // Only the references are dropped; the loaders' running coroutines are stopped by
            // TaskQueue.AbortAll.
            _dict.Clear();

            TaskQueue.AbortAll();
        }
    }
}
