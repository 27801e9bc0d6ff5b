/*
 * Applies an input-field skin by registering two skins on a target: the selectable transition
 * states taken from InputFieldSkinDefine, and its Normal sprite as the Image control's source,
 * both tagged with DefaultIdentifier as their pack.
 */
using Autofac;
using Common._3dpControl;
using UICommon._3dpControl;
using ControlTransition = UICommon._3dpControl.ControlTransition;
using UnityEngine;

namespace UnityInputField
{
    [RegisterAttribute(typeof(SkinSuiteBase), typeof(UnityInputField))]
    public class UnityInputFieldSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "fddf7172-8d96-46d2-b8e2-ad73508407d1";
        public MeldeLor.UI.InputFieldSkinDefine InputFieldSkinDefine { get; set; } = new MeldeLor.UI.InputFieldSkinDefine();
        protected override void OnApply(GameObject target)
        {
            // Assumes target carries a UnityInputField whose OnAwake has run and whose Image has
            // been assigned, since both ControlSelectable and Image are dereferenced below.
            var control = target.GetComponent<UnityInputField>();
            this.RegisterAsSkin(target, new ControlTransition.SelectableSkinSuite(control.ControlSelectable)
            {
                DefaultIdentifier = this.DefaultIdentifier,
                Highlight = InputFieldSkinDefine.Highlight,
                Pressed = InputFieldSkinDefine.Pressed,
                Disable = InputFieldSkinDefine.Disable
            });
            // The Normal state is applied as the image's sprite here, because the transition suite
            // above only receives Highlight, Pressed and Disable.
            this.RegisterAsSkin(control.Image, nameof(control.Image.ImageSource), new NAssetsDatabase.AssetSprite()
            {
                Category = NAssetsDatabase.Category.Sprite,
                PackIdentifier = this.DefaultIdentifier,
                Asset = InputFieldSkinDefine.Normal
            });
        }
    }
}
