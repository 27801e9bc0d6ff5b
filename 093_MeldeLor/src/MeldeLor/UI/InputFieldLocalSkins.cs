using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Sprite names of an input field's box for each state.
    /// </summary>
    public class InputFieldSkinDefine
    {
        public string Normal { get; set; } = "文本框_面板_normal";
        public string Highlight { get; set; } = "文本框_面板_highlighted";
        public string Pressed { get; set; } = "文本框_面板_selected";
        public string Disable { get; set; } = "文本框_面板_disabled";
    }

    /// <summary>
    /// Skins an input field's box: the Normal sprite on its Image and sprite swapping for the
    /// other states.
    /// </summary>
    public class InputFieldLocalSkins : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "InputField_@1x";

        public InputFieldSkinDefine InputFieldSkinDefine { get; set; } = new InputFieldSkinDefine();

        public void Apply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            new ImageLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = new ImageSkinDefine { AssetName = InputFieldSkinDefine.Normal }
            }.Apply(target);
            new SelectableLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = InputFieldSkinDefine.Highlight,
                Pressed = InputFieldSkinDefine.Pressed,
                Disable = InputFieldSkinDefine.Disable
            }.Apply(target);
        }
    }
}
