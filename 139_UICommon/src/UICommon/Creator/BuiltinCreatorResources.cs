/*
 * Supplies the built-in UI sprites for the creator code, looked up by path in the IAssetDatabase
 * resolved from NAssetDependencyInjection.
 */
using Autofac;
using MeldeLor.UI;
using NAssetsDatabase.Common;
using UnityEngine;

namespace UICommon.Creator
{
    /// <summary>
    /// The container's IResources: the asset database's built-in UI sprites.
    /// </summary>
    [Register(ServiceType = typeof(IResources), Singleton = true)]
    internal class BuiltinCreatorResources : IResources
    {
        public Sprite Standard => Builtin(NStandardBuiltinResources.UISprite);

        public Sprite Background => Builtin(NStandardBuiltinResources.Background);

        /// <summary>
        /// The database is resolved and the sprite loaded on every property read; nothing is cached
        /// here.
        /// </summary>
        private static Sprite Builtin(string path)
        {
            return NAssetDependencyInjection.Resove<IAssetDatabase>().GetBuiltinResource<Sprite>(path);
        }
    }
}
