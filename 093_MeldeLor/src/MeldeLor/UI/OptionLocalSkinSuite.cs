/*
 * Skins a toggle-style tab option. The normal and selected images are set on the toggle's two
 * graphics, then the highlight, pressed and disabled transitions go on the toggle itself. Each
 * sub-suite is given this suite's DefaultIdentifier.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;
namespace MeldeLor.UI
{
    public class OptionLocalSkinSuite : ISkinSuite
    {
        public OptionSkinDefine OptionSkinDefine = new OptionSkinDefine();
        public string DefaultIdentifier { get; set; } = "Tabs_@1x";

        public void Apply(GameObject target)
        {
            var toggle = target.GetComponent<Toggle>();
            // One define object is shared by the image suite, and its AssetName is changed between
            // calls, so each Apply must run right after its own assignment.
            var imageSkinDefine = new ImageSkinDefine();
            var imageLocalSkin = new ImageLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = imageSkinDefine
            };
            imageSkinDefine.AssetName = this.OptionSkinDefine.Normal;
            imageLocalSkin.Apply(toggle.targetGraphic.gameObject);
            imageSkinDefine.AssetName = this.OptionSkinDefine.Selected;
            // toggle.graphic is the graphic shown when the toggle is on, so it gets the selected
            // image.
            imageLocalSkin.Apply(toggle.graphic.gameObject);

            SelectableLocalSkinSuite skinSuite = new SelectableLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = this.OptionSkinDefine.Highlight,
                Pressed = this.OptionSkinDefine.Pressed,
                Disable = this.OptionSkinDefine.Disable
            };

            skinSuite.Apply(target);
        }
    }
}
