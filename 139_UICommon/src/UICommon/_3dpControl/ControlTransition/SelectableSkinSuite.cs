/*
 * Turns a pack identifier and three asset names into AssetSprite skin entries for the highlight,
 * pressed and disable slots of a ControlSelectable's AssetSpriteBlock. The entries are registered
 * whenever OnApply runs. All four strings start empty and are copied into fresh AssetSprite
 * objects on each call, with Category.Skin.
 */
using System;
using NAssetsDatabase;
using UnityEngine;

namespace UICommon._3dpControl.ControlTransition
{
    /// <summary>
    ///     皮肤包基类，主要负责皮肤资源的具体加载和应用
    /// </summary>
    public class SelectableSkinSuite : SkinSuiteBase
    {
        //交互组件，指示皮肤作用的组件
        private readonly ControlSelectable _selectable;

        /// <summary>
        ///     Resources里皮肤默认值存在的位置，Resources/Skin/DefaultIdentifier/xxx.png
        /// </summary>
        public override string DefaultIdentifier { get; set; } = string.Empty;

        /// <summary>
        ///     使用高亮态的皮肤
        /// </summary>
        public string Highlight { get; set; } = string.Empty;

        /// <summary>
        ///     高按压态的皮肤
        /// </summary>
        public string Pressed { get; set; } = string.Empty;

        /// <summary>
        ///     高禁用态的皮肤
        /// </summary>
        public string Disable { get; set; } = string.Empty;

        /// <summary>
        /// The selectable is required up front and kept for the life of the suite.
        /// </summary>
        public SelectableSkinSuite(ControlSelectable selectable)
        {
            if (selectable == null)
            {
                throw new ArgumentNullException("selectable");
            }

            _selectable = selectable;
        }

        protected override void OnApply(GameObject target)
        {
            // A null target is rejected before any skin entry is registered.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (_selectable == null)
            {
                throw new ArgumentNullException("需要先调用SetSelectable设置selectable");
            }

            // Property names are passed as strings, so renaming those AssetSpriteBlock properties
            // is not caught by the compiler. The normal state gets no entry here.
            RegisterAsSkin(_selectable.AssetSpriteBlock, "AssetHighlightSprite", new AssetSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Asset = Highlight,
                Category = Category.Skin
            });

            RegisterAsSkin(_selectable.AssetSpriteBlock, "AssetPressedSprite", new AssetSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Asset = Pressed,
                Category = Category.Skin
            });

            RegisterAsSkin(_selectable.AssetSpriteBlock, "AssetDisableSprite", new AssetSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Asset = Disable,
                Category = Category.Skin
            });
        }
    }
}
