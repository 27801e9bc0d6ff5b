/*
 * Builds NAsset wrappers for a requested asset type. The injected IAssetTable maps T to a
 * registered NAsset subclass, and that subclass is created by reflection through its (identifier,
 * path) constructor. The description overload calls the path overload and then attaches the
 * description to the result.
 */
using System;
using NAssetsDatabase.Common;

namespace NAssetsDatabase.Assets
{
    /// <summary>
    /// Simple factory for asset Dependency Injection.
    /// </summary>
    internal class AssetFactory : IAssetFactory
    {
        private readonly IAssetTable _map;

        /// <summary>
        /// The parameterless form takes the table from the dependency injection container.
        /// </summary>
        public AssetFactory():this(NAssetDependencyInjection.Resove<IAssetTable>())
        {
            
        }

        public AssetFactory(IAssetTable map)
        {
            _map = map;
        }

        public NAsset Create<T>(string relactivePath, string absolutePath)
        {
            var t = _map.UnityAssetTypeToNAssetType(typeof(T));
            // A null result means T was never registered, so this throws before any other check.
            if (t == null)
            {
                throw new NotSupportedException("NAssetFactory Create<T> Asset with asset hasn't been registed!");
            }

            if (typeof(T).IsValueType)
            {
                throw new NotSupportedException("NAssetFactory Create<T> with T is a value type! ");
            }

            if (!t.IsSubclassOf(typeof(NAsset)))
            {
                throw new NotSupportedException("NAssetFactory Create<T> with T is not subclass of NAsset! ");
            }
            
            if (t.FullName != null)
            {
                var type = Type.GetType(t.FullName);
                // CreateInstance needs a public constructor taking two strings, such as NVedio's.
                if (type != null) return (NAsset) Activator.CreateInstance(type,relactivePath, absolutePath);

                throw new Exception("NAssetFactory Craete<T> with T's type.FullName 's type o is null!");
            }
            throw new Exception("NAssetFactory Craete<T> with T's type.FullName is null!");
        }

        public NAsset Create<T>(IAssetDescription description)
        {
            // Identifier goes in as the first argument and LocalPath as the absolute path. The
            // description is set only after construction, so constructors cannot read it.
            var re = Create<T>(description.Identifier, description.LocalPath);
            re.Description = description;

            return re;
        }
    }
}
