/*
 * Publishes and reads asset meta records through INdrResourceFactory. Write uploads the resource
 * file first, stores the identifier it gets back in the meta, serializes the meta to its own file,
 * uploads that file, and passes the meta's identifier to the handler. Read deserializes a meta
 * file from disk and asks the same factory for the resource's local path before handing the meta
 * on.
 */
using System;
using System.IO;
using Autofac;
using NAssetsDatabase.NAssetsBinder;
using NAssetsDatabase.Serialize;

namespace NAssetsDatabase.NAssets
{
    /// <summary>
    /// AssetMeta工厂
    /// </summary>
    [Register(Singleton = true)]
    class AssetMetaFactory : IAssetMetaFactory
    {
        /// <summary>
        /// 序列化组件
        /// </summary>
        private readonly ISerializer _serializer;

        /// <summary>
        /// Ndr环境下资源绑定器
        /// </summary>
        private readonly INdrResourceFactory _ndrResourceFactory;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ndr"></param>
        public AssetMetaFactory(INdrResourceFactory ndr, ISerializer serializer)
        {
            _serializer = serializer;
            _ndrResourceFactory = ndr;
        }

        public void Write(IAssetMeta meta, Action<string> handler)
        {
            // These checks fail immediately; upload errors surface later, as NotSupportedException
            // thrown inside the callbacks.
            if (meta == null) throw new ArgumentNullException("meta");
            if (meta.Asset == null) throw new ArgumentNullException("Asset");
            /*注意 先要上传的是资源文件获取ID*/
            _ndrResourceFactory.Add(meta.Asset.AbsolutePath, (assetIdentifier, assetError) =>
            {
                /*检测资源文件是否上传成功*/
                if (!string.IsNullOrEmpty(assetError)) throw new NotSupportedException(assetError);
                // The resource identifier must be set before serializing, so that the meta file
                // written and uploaded next refers to the uploaded resource.
                meta.Asset.Identification = assetIdentifier;
                
                /*写如磁盘文件*/
                File.WriteAllText(meta.AbsolutePath, _serializer.Serialize(meta as AssetMeta));
                
                /*资源文件上传成功，meta文件上传*/
                _ndrResourceFactory.Add(meta.AbsolutePath, (metaIdentifier, metaError) =>
                {
                    /*检测meta文件是否上传成功*/
                    if (!string.IsNullOrEmpty(metaError)) throw new NotSupportedException(metaError);
                    // The meta identifier is assigned after the meta file has already been
                    // written, so the file on disk does not contain it.
                    meta.Identifier = metaIdentifier;
                    handler.Invoke(metaIdentifier);
                });
                
            });
        }

        public void Read(string identifier, string path,  Action<IAssetMeta> handler, string lanbetecCategory)
        {
            if (string.IsNullOrEmpty(identifier)) throw new ArgumentNullException("identifier");
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException("path");
            if (!File.Exists(path)) throw new FileNotFoundException("path");

            //读取序列化
            string jsonFile = File.ReadAllText(path);
            // The JSON is deserialized as the concrete AssetMeta, and it must contain Asset for
            // the lookup below to work.
            var meta = _serializer.Deserialize<AssetMeta>(jsonFile);
            
            /*获取资产对应的本地路径*/
            _ndrResourceFactory.Get(meta.Asset.Identification, (guid, localPath, error) =>
            {
                if (!string.IsNullOrEmpty(error)) throw new NotSupportedException(error);
                if (!File.Exists(localPath)) throw new FileNotFoundException("localPath");
                // Path is not serialized, so it is filled from the local path returned for the
                // resource identifier before the meta reaches the handler.
                meta.Asset.Path = localPath;
                handler?.Invoke(meta as IAssetMeta);
            },lanbetecCategory);
        }
    }
}
