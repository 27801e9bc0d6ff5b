using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Skins a button: the Normal sprite on its Image, and sprite swapping for the highlight,
    /// pressed and disabled states. An empty name leaves that part as it was.
    /// </summary>
    public class ButtonLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "Button_@1x";

        public ButtonSkinDefine ButtonSkinDefine { get; set; } = new ButtonSkinDefine();

        public void Apply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            if (!string.IsNullOrEmpty(ButtonSkinDefine.Normal))
            {
                new ImageLocalSkinSuite
                {
                    DefaultIdentifier = DefaultIdentifier,
                    ImageSkinDefine = new ImageSkinDefine { AssetName = ButtonSkinDefine.Normal }
                }.Apply(target);
            }
            new SelectableLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = ButtonSkinDefine.Highlight,
                Pressed = ButtonSkinDefine.Pressed,
                Disable = ButtonSkinDefine.Disable
            }.Apply(target);
        }
    }
}
