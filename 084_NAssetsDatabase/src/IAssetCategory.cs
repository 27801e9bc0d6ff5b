using System.Collections.Generic;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// It's two kind of category, Source and AssetBundle.
    /// </summary>
    public enum Category
    {
        None,

        Source,

        AssetBundle,

        // A skin's sprite is an asset in its skin pack's bundle; the skin suites name the category so (078's image skin: Images).
        Skin = AssetBundle,

        SkinSuite = AssetBundle,

        Images = AssetBundle,
        Sprite = AssetBundle,

        // The skin suites of 114, 120, 122 and 133 name a skin pack's bundle so too, 105's radio group its skin sprite,
        // and 068 its Texture.
        UISoutce = AssetBundle, Embeded = AssetBundle, Common = AssetBundle, Embedded = AssetBundle, Texture = AssetBundle,

        // 146's loading animation: the frames of a pack's bundle.
        GIF = AssetBundle,

        // 040's skin names its toggle's sprites so.
        Presentation = AssetBundle
    }

    /// <summary>
    /// QUANONEX Resource Category Manager
    /// </summary>
    public interface IAssetCategory
    {
        /// <summary>
        /// The categories this manager supports.
        /// </summary>
        List<Category> Categories { get; }
        
        /// <summary>
        /// Maps a category to the name the resource center uses for it.
        /// </summary>
        string ToNdrCategory(Category category);
    }
}
