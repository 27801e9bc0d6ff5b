/*
 * Supplies the sprites used by the UI widgets, loaded once and cached in a static struct.
 * GetStandardResources loads each sprite from Unity Resources paths when ExternalResources is
 * unset, and otherwise asks ExternalResources for each sprite by key. The cache counts as filled
 * once the standard sprite is non-null, so ExternalResources must be set before the first
 * successful load to have any effect.
 */
using MeldeLor.UI;
using UnityEngine;

namespace Inspector.UI
{
    public static class StandardResources
    {
        /// <summary>
        /// Standard Resources.
        /// </summary>
        public struct Resources
        {
            public Sprite standard;
            public Sprite background;
            public Sprite inputField;
            public Sprite knob;
            public Sprite checkmark;
            public Sprite dropdown;
            public Sprite mask;
        }

        /// <summary>
        /// Get standard unity ui resource.
        /// </summary>
        public static IResources ExternalResources { get; set; }

        /// <summary>
        /// Paths passed to UnityEngine.Resources.Load, given relative to a Resources folder and
        /// without a file extension.
        /// </summary>
        private const string kStandardSpritePath = "UI/LayoutSkin/UISprite";
        private const string kBackgroundSpritePath = "UI/LayoutSkin/Background";
        private const string kInputFieldBackgroundPath = "UI/LayoutSkin/InputFieldBackground";
        private const string kKnobPath = "UI/LayoutSkin/Knob";
        private const string kCheckmarkPath = "UI/LayoutSkin/Checkmark";
        private const string kDropdownArrowPath = "UI/LayoutSkin/DropdownArrow";
        private const string kMaskPath = "UI/LayoutSkin/UIMask";

        //已经加载过一次就使用这个资源
        private static Resources _standardResources;

        public static Resources GetStandardResources()
        {
            // Only the standard sprite is checked. If it fails to load, each call loads all seven
            // sprites again; any other sprite that is null is returned as null.
            if (_standardResources.standard != null)
                return _standardResources;

            if(ExternalResources== null)
                InitResourcesFromBuiltIn();
            else
                InitResroucesFromExternal();
            
            return _standardResources;
        }
        
        //内置资源
        private static void InitResourcesFromBuiltIn()
        {
            // Resources.Load returns null for a path with no matching sprite, which leaves that
            // slot empty.
            _standardResources.standard = UnityEngine.Resources.Load<Sprite>(kStandardSpritePath);
            _standardResources.background = UnityEngine.Resources.Load<Sprite>(kBackgroundSpritePath);
            _standardResources.inputField = UnityEngine.Resources.Load<Sprite>(kInputFieldBackgroundPath);
            _standardResources.knob = UnityEngine.Resources.Load<Sprite>(kKnobPath);
            _standardResources.checkmark = UnityEngine.Resources.Load<Sprite>(kCheckmarkPath);
            _standardResources.dropdown = UnityEngine.Resources.Load<Sprite>(kDropdownArrowPath);
            _standardResources.mask = UnityEngine.Resources.Load<Sprite>(kMaskPath);
        }

        private static void InitResroucesFromExternal()
        {
            if (ExternalResources == null) return;
            // Each slot is looked up by its own key; what a missing key yields depends on the
            // IResources implementation.
            _standardResources.standard = ExternalResources.Get<Sprite>("sprite_standard");
            _standardResources.background = ExternalResources.Get<Sprite>("sprite_background");
            _standardResources.inputField = ExternalResources.Get<Sprite>("sprite_inputField");
            _standardResources.knob = ExternalResources.Get<Sprite>("sprite_knob");
            _standardResources.checkmark = ExternalResources.Get<Sprite>("sprite_checkmark");
            _standardResources.dropdown = ExternalResources.Get<Sprite>("sprite_dropdown");
            _standardResources.mask = ExternalResources.Get<Sprite>("sprite_mask");
        }
    }
}
