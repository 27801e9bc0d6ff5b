using System;
using Autofac;
using NAssetsDatabase;
using SimpleJSON;

namespace JsonMap
{
    /// <summary>
    /// The base map of a control's asset (AssetSpriteMap and the others derive from it): fills the saved description
    /// (PackIdentifier, Asset, Category, Style, LodValue) into the existing asset object. Keys that are absent leave
    /// their values; the asset is loaded when the control applies it (its OnDeserialized).
    /// </summary>
    public class AssetObjectMap : IMap
    {
        public const string PackIdentifier = "PackIdentifier";
        public const string Asset = "Asset";
        public const string Category = "Category";
        public const string Style = "Style";
        public const string LodValue = "LodValue";

        public virtual object PopulateObject(object obj, JSONNode jsonNode)
        {
            var asset = obj as AssetObject;
            if (jsonNode.Tag != JSONNodeType.Object || asset == null) return obj;
            var json = jsonNode.AsObject;
            if (json.HasKey(PackIdentifier)) asset.PackIdentifier = json[PackIdentifier].Tag == JSONNodeType.NullValue ? null : json[PackIdentifier].Value;
            if (json.HasKey(Asset)) asset.Asset = json[Asset].Tag == JSONNodeType.NullValue ? null : json[Asset].Value;
            if (json.HasKey(Category)) asset.Category = (NAssetsDatabase.Category)Enum.Parse(typeof(NAssetsDatabase.Category), json[Category].Value);
            if (json.HasKey(Style)) asset.Style = (Com.SydeVia.NDR.ResStyle)Enum.Parse(typeof(Com.SydeVia.NDR.ResStyle), json[Style].Value);
            if (json.HasKey(LodValue)) asset.LodValue = (Com.SydeVia.NDR.LODLevel)Enum.Parse(typeof(Com.SydeVia.NDR.LODLevel), json[LodValue].Value);
            return obj;
        }
    }

    /// <summary>The map of an image control's gif source.</summary>
    [Register(typeof(IMap), typeof(AssetGif))]
    public class AssetGifMap : AssetObjectMap
    {
    }

    /// <summary>The map of an image control's sequence frames.</summary>
    [Register(typeof(IMap), typeof(AssetGroupSprite))]
    public class AssetGroupSpriteMap : AssetObjectMap
    {
    }

    /// <summary>The map of an audio player control's sound (014's Audio).</summary>
    [Register(typeof(IMap), typeof(AssetAudio))]
    public class AssetAudioMap : AssetObjectMap
    {
    }
}
