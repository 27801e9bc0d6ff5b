/*
 * Holds the fixed map from requested asset types to the NAsset subclasses that wrap them. The
 * constructor fills it once, and AssetFactory queries it by type.
 */
using System;
using System.Collections.Generic;
using NAssetsDatabase.Assets.N;
using UnityEngine;

namespace NAssetsDatabase.Assets
{
    /// <summary>
    /// It registed the corresponding relation between the Asset Type and the NAsset type.
    /// </summary>
    internal class AssetTable : IAssetTable
    {
        private readonly Dictionary<Type, Type> _dict = new Dictionary<Type, Type>();
        public AssetTable()
        {
            RegisterInit();
        }
        public Type UnityAssetTypeToNAssetType(Type t)
        {
            // TryGetValue leaves v null on a miss, so an unknown type returns null instead of
            // throwing.
            _dict.TryGetValue(t, out var v);
            return v;
        }
        
        /// <summary>
        /// Each key may be registered once; a second registration of the same type throws.
        /// </summary>
        void Register<TYpetoResolve, TResolvedType>() 
        {
            if (_dict.ContainsKey(typeof(TYpetoResolve)))
            {
                throw new Exception("Type " + typeof(TYpetoResolve).FullName + " already registered.");
            }
            _dict.Add(typeof(TYpetoResolve),typeof(TResolvedType));
        }

        void RegisterInit()
        {
            Register<Sprite, NSprite>();
            Register<GroupSprite, NGroupSprite>();
            Register<Vedio, NVedio>();
            // AudioSource here resolves to this namespace's class, not UnityEngine's, because
            // types in the enclosing namespace win over those from using directives.
            Register<AudioSource, NAudio>();
            Register<GifSprite, NGifSprite>();
            Register<N.AssetSubtitleText, NAssetSubtitleText>();
        }
    }
}
