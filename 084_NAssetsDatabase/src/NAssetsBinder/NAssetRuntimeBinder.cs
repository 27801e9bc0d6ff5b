/*
 * Binds an asset by publishing its meta. After checking that the meta and its Asset are present,
 * Bind hands both to IAssetMetaFactory.Write, whose handler receives the uploaded meta identifier
 * once the resource and meta uploads complete.
 */
using System;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;
using NAssetsDatabase.NAssets;

namespace NAssetsDatabase.NAssetsBinder
{
    /// <summary>
    ///  编辑器环境下绑定资源
    /// </summary>
    [Register(Singleton = true)]
    class NAssetRuntimeBinder : INAssetRuntimeBinder
    {
        private readonly IAssetMetaFactory _metaFactory;
        private readonly IAssetResourceFactory _resourceFactory;
        private readonly INdrResourceFactory _ndrResourceFactory;
        public NAssetRuntimeBinder(IAssetMetaFactory metafactory, IAssetResourceFactory resourceFactory, INdrResourceFactory ndrResourceFactory)
        {
            _metaFactory = metafactory;
            _resourceFactory = resourceFactory;
            _ndrResourceFactory = ndrResourceFactory;
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="meta">资源对应的描述文档</param>
        /// <param name="handler">绑定回调</param>
        public void Bind(IAssetMeta meta, Action<string> handler)
        {
            // A missing meta or Asset throws here synchronously, while upload errors arise later
            // inside the callbacks of Write.
            if (meta == null) throw new ArgumentNullException("meta");
            if (meta.Asset == null) throw new ArgumentNullException("Asset");
            //资源新增或者修改
            _metaFactory.Write(meta, handler);
        }
    }
}
