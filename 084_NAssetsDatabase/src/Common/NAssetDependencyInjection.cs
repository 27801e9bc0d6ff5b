/*
 * Static service locator over Container that registers four interface mappings lazily on first use
 * and keeps one instance per requested type. Every call to Resove goes through the cache, so each
 * type is built once and then shared by every later caller.
 */
using System;
using NAssetsDatabase.Assets;
using NAssetsDatabase.Loader;
using System.Collections.Generic;

namespace NAssetsDatabase.Common
{
    public class NAssetDependencyInjection
    {
        static Container _container;

        /// <summary>
        /// Instance cache keyed by the requested type; it makes every resolved service a
        /// process-wide singleton.
        /// </summary>
        private static Dictionary<Type, object> _dictSingles = new Dictionary<Type, object>();

        public static T Resove<T>() where T : class
        {
            Regist();

            object obj;
            if (_dictSingles.ContainsKey(typeof(T)))
            {
                obj = _dictSingles[typeof(T)];
                return obj as T;
            }
            else
            {
                // First request for this type: build it through the container and cache the result
                // for later calls.
                obj = _container.Resolve<T>();
                _dictSingles.Add(typeof(T), obj);
                return obj as T;
            }
        }

        private static void Regist()
        {
            // Registration runs only once; later calls return here because the container already
            // exists.
            if (_container != null)
                return;

            _container = new Container();
            _container.Register<IAssetTable, AssetTable>();
            _container.Register<IAssetFactory, AssetFactory>();
            _container.Register<IAssetDatabase, AssetDatabase>();
            _container.Register<IAssetLoadManager, AssetLoaderManager>();
        }
    }
}
