/*
 * Uploads single files and looks up resources through INdrResourceFactory. A non-empty error
 * message from either callback is turned into a NotSupportedException thrown inside that callback.
 */
using System;
using System.IO;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;
using NAssetsDatabase.NAssetsBinder;

namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// 资产资源工厂
    /// </summary>
    [Register(Singleton = true)]
    class AssetResourceFactory : IAssetResourceFactory
    {
        /// <summary>
        /// Ndr环境下资源上传
        /// </summary>
        private readonly INdrResourceFactory _ndrResourceFactory;


        /// <summary>
        /// 构造方法/依赖服务注入
        /// </summary>
        /// <param name="ndr"></param>
        public AssetResourceFactory(INdrResourceFactory ndr)
        {
            _ndrResourceFactory = ndr;
        }

        /// <summary>
        /// Write passes the identifier assigned by the upload to the handler, and a file that does
        /// not exist is rejected before any upload starts.
        /// </summary>
        public void Write(string file, Action<string> handler)
        {
            if (!File.Exists(file)) throw new ArgumentNullException("file");
            _ndrResourceFactory.Add(file, (identifier, msg) =>
            {
                if(!string.IsNullOrEmpty(msg)) throw new NotSupportedException(msg);
                handler?.Invoke(identifier);
            });
        }
        /// <summary>
        /// Builds an AssetResource with only Identification and Path set, taken from the guid and
        /// local path the lookup returns; the category string is passed to Get unchanged.
        /// </summary>
        [Obsolete("已废弃")]
        public void Read(string identifier, Action<IAssetResource> handler, string lanbetecCategory)
        {
            if (string.IsNullOrEmpty(identifier)) throw new ArgumentNullException("identifier");
            _ndrResourceFactory.Get(identifier, (guid, localPath, error) =>
            {
                if (!string.IsNullOrEmpty(error)) throw new NotSupportedException(error);
                var resource = new AssetResource
                {
                    Identification = guid,
                    Path = localPath
                };
                handler?.Invoke(resource);
            },lanbetecCategory);
        }
    }
}
