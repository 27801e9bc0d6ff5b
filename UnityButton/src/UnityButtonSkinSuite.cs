using Autofac;
using MeldeLor.UI;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityImage;

namespace UnityButton
{
    /// <summary>
    /// A button's skin from one pack: the Normal sprite on its image, the highlight, pressed and disabled sprites on its
    /// selectable. The define is read at each apply, so a caller may change it between buttons. By default the plain
    /// button sprites that ButtonSkinDefine names, from the button pack 019's button uses.
    /// </summary>
    [Register(typeof(SkinSuiteBase), typeof(UnityButton))]
    public class UnityButtonSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "61e3ea8e-9a22-4e1e-bd18-de6761f6359d";

        public ButtonSkinDefine ButtonSkinDefine { get; set; } = new ButtonSkinDefine();

        protected override void OnApply(GameObject target)
        {
            var button = target.GetComponent<UnityButton>();
            RegisterAsSkin(target, new SelectableSkinSuite(button.ControlSelectable)
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = ButtonSkinDefine.Highlight,
                Pressed = ButtonSkinDefine.Pressed,
                Disable = ButtonSkinDefine.Disable
            });
            RegisterAsSkin(button.ImageControl.gameObject, new UnityImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                AssetName = ButtonSkinDefine.Normal
            });
        }
    }
}
