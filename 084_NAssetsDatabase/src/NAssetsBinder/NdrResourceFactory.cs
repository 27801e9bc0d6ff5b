using System;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;

namespace NAssetsDatabase.NAssetsBinder
{
    /// <summary>
    /// INdrResourceFactory over the NDR client: a description's pack is fetched by its pack identifier with the NDR
    /// category of its category, its style and LOD; a file is uploaded as it is.
    /// </summary>
    [Register(Singleton = true)]
    class NdrResourceFactory : INdrResourceFactory
    {
        public event OnAssetParseErrorDelegate OnAssetParseErrorHandler;

        public void Add(string filePath, Action<string, string> handler)
        {
            NdrResourceClient.Add(filePath, handler);
        }

        public void Get(string identifier, Action<string, string, string> handler, string lanbetecCategory)
        {
            NdrResourceClient.Get(identifier, lanbetecCategory, Com.SydeVia.NDR.ResStyle.None, Com.SydeVia.NDR.LODLevel.Lod0, handler);
        }

        public void Get(IAssetDescription description, Action<string, string, string> handler)
        {
            string category = DependencyInjection.Container.Resolve<IAssetCategory>().ToNdrCategory(description.Category);
            NdrResourceClient.Get(description.PackIdentifier, category, (Com.SydeVia.NDR.ResStyle)description.Style,
                (Com.SydeVia.NDR.LODLevel)description.LodValue, handler);
        }
    }
}
