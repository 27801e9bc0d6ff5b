/*
 * Supplies the cache root: the AssetCache folder under Unity's temporary cache path, computed on
 * first access and created if it is missing.
 */
using Autofac;
using UnityEngine;

namespace NAssetsDatabase.NEditor
{
    /// <summary>
    /// 路径管理器
    /// </summary>
    [Register(Singleton = true)]
    class PathManager : IPathManager
    {
        private string  _dirRoot = string.Empty;
        private string AssetsCache = "AssetCache";
        /// <summary>
        /// 资源根目录
        /// </summary>
        public string Root
        {
            get  {
                // The path is computed and the directory created only on the first read; later
                // reads return the stored string unchanged.
                if (string.IsNullOrEmpty(_dirRoot))
                {
                    _dirRoot = Application.temporaryCachePath + "/" + AssetsCache;
                    if (!System.IO.Directory.Exists(_dirRoot))
                    {
                        System.IO.Directory.CreateDirectory(_dirRoot);
                    }
                }
                return _dirRoot;
            }
        }
    }
}
