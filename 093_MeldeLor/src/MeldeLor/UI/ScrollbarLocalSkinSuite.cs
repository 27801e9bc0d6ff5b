/*
 * Skins a scrollbar GameObject from local assets. The background asset is loaded under
 * DefaultIdentifier and set on the target's Image, and copied to ImageExtend.SourceImage when that
 * component exists. A SelectableLocalSkinSuite with the same identifier then applies the
 * highlight, pressed and disabled sprites, so the target also needs a Selectable component.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class ScrollbarLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "Scrollbar_@1x";

        public ScrollbarSkinDefine ScrollbarSkinDefine { get; set; } = new ScrollbarSkinDefine();

        public void Apply(GameObject target)
        {
            SkinSuiteUtility.Load(DefaultIdentifier, ScrollbarSkinDefine.Background,
                sprite =>
                {
                    var image = target.GetComponent<Image>();
                    image.sprite = sprite;
                    // ImageExtend is optional; without it only Image.sprite changes.
                    var extend = image.GetComponent<ImageExtend>();
                    if (extend != null)
                    {
                        extend.SourceImage = sprite;
                    }
                });

            var selectableSkin = new SelectableLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = ScrollbarSkinDefine.PanelBlockHightLight,
                Pressed = ScrollbarSkinDefine.PanelBlockPressed,
                Disable = ScrollbarSkinDefine.PanelBlockDisabled
            };
            selectableSkin.Apply(target);
        }
    }
}
