/*
 * Gets an asset asynchronously by polling. GetAssetAsync hands an enumerator to a Task, and each
 * step asks IAssetDatabase for the identifier until it returns a non-null object, then invokes the
 * callback once.
 */
using System;
using System.Collections;
using Autofac;
using NAssetsDatabase.Common;

namespace NAssetsDatabase.NEditor
{
    /// <summary>
    /// 资产仓储模块
    /// </summary>
    [Register(Singleton = true)]
    class NAssetEditorDatabase : INAssetEditorDatabase
    {
        private readonly IAssetDatabase _database;

        public NAssetEditorDatabase()
        {
            // The database is resolved once, at construction, through NAssetDependencyInjection.
            _database = NAssetDependencyInjection.Resove<IAssetDatabase>();
        }

        public void GetAssetAsync<T>(string identifier, Action<T> callback) where T : class
        {
           new Task(GetAssetEnumerator<T>(identifier, callback),true);
        }

        private IEnumerator GetAssetEnumerator<T>(string identifier, Action<T> callback) where T : class
        {
            while (true)
            {
                var obj = _database.GetAsset<T>(identifier);
                if (obj != null)
                {
                    callback?.Invoke(obj);
                    break;
                }

                // While the asset is missing the enumerator keeps yielding, so the callback is not
                // invoked until it appears.
                yield return 1;
            };
        }
    }
}
