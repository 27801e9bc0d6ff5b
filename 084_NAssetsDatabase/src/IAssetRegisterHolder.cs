/*
 * Contract for binding asset descriptions to targets through registered IAssetHolder instances. It
 * takes a typed success callback and an error callback, supports unbinding, and exposes a
 * read-only destroyed flag.
 */
using System;
using NAssetsDatabase.Common;

namespace NAssetsDatabase
{
    /// <summary>
    /// An interface for binding assets with description
    /// </summary>
    public interface IAssetRegisterHolder
    {
        void Register(IAssetHolder hodle);
        
        void Bind<T>(object bindTarget, IAssetDescription description, Action<T> succc, Action error) where T : class;

        void UnBind(object bindTarget, IAssetDescription description);
        
        bool IsDestroied { get; }
    }
}
