/*
 * Loads an asset described by an IAssetDescription: INdrResourceFactory resolves it to a local
 * file, and that file's extension decides the result. A .metax file is read through
 * IAssetMetaFactory, and its inner AssetResource is handed on. Any other file becomes a new
 * AssetResource pointing straight at that path. Errors reported by the lookup are logged and
 * passed to the handler as null.
 */
using System;
using System.IO;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;
using NAssetsDatabase.NAssetsBinder;
using UnityEngine;

namespace NAssetsDatabase.NAssets
{
    [Register(Singleton = true)]
    class NdrAssetFactory : INdrAssetFactory
    {
        private readonly IAssetMetaFactory _metaFactory;
        private readonly INdrResourceFactory _ndrResFactory;
        private readonly IAssetResourceFactory _resourceFactory;

        public NdrAssetFactory(INdrResourceFactory ndrAs, IAssetMetaFactory metaFactory,
            IAssetResourceFactory resourceFactory)
        {
            _ndrResFactory = ndrAs;
            _metaFactory = metaFactory;
            _resourceFactory = resourceFactory;
        }

        /// <summary>
        /// 兼容之前的业务代码未修改类型
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="handler"></param>
        /// <param name="lanbetecCategory"></param>
        public void Load(string identifier, Action<IAssetResource> handler, string lanbetecCategory)
        {
            throw new NotImplementedException();
        }

        public void Load(IAssetDescription description, Action<IAssetResource> handler)
        {
            // An empty identifier throws before the try block, so it reaches the caller instead of
            // becoming a null result.
            if (string.IsNullOrEmpty(description.Identifier)) throw new ArgumentNullException(description.Identifier);
            // The catch covers only exceptions raised while this call is running; exceptions
            // thrown inside the callback are caught only if Get invokes it synchronously.
            try
            {
                _ndrResFactory.Get(description
                    , (identifier, localPath, error) =>
                    {
                        if (!string.IsNullOrEmpty(error))
                        {
                            Debug.Log("NdrResFactory GetAsset error," + error);
                            handler?.Invoke(null);
                        }
                        else
                        {
                            #region 检测文件

                            if (!File.Exists(localPath)) throw new FileNotFoundException(localPath);

                            #endregion

                            string extname = Path.GetExtension(localPath);
                            // The comparison is exact and case-sensitive. For example,
                            // "a.png.metax" yields ".metax" and goes through the meta reader,
                            // while "a.png" is wrapped directly.
                            if (extname != null && extname.Equals(".metax")) //meta文件
                            {
                                // The description's category is converted with ToNdrCategory on
                                // the IAssetCategory resolved from the container.
                                _metaFactory.Read(identifier, localPath,
                                    (meta) => { handler?.Invoke(meta.Asset); },
                                    DependencyInjection.Container.Resolve<IAssetCategory>().ToNdrCategory(description.Category));
                            }
                            else
                            {
                                // Identification is taken from the description, not from the
                                // identifier the lookup returned.
                                var resource = new AssetResource
                                {
                                    Identification = description.Identifier,
                                    Path = localPath
                                };
                                handler?.Invoke(resource);
                            }
                        }
                    });
            }
            catch (Exception)
            {
                handler?.Invoke(null);
            }
        }
    }
}
