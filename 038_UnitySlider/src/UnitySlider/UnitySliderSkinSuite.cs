/*
 * Applies the slider's skin by splitting it into part skins. The Background, Fill and Handle
 * images each get an image skin suite whose asset comes from SliderSkinDefine. The slider's
 * selectable state gets the highlight, pressed and disabled handle assets. Every part skin shares
 * this suite's DefaultIdentifier, and OnApply needs the target to already carry a UnitySlider with
 * mounted images.
 */
using Autofac;
using MeldeLor.UI;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityImage;

namespace UnitySlider
{
    [Register(typeof(SkinSuiteBase), typeof(UnitySlider))]
    class UnitySliderSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier
        {
            get;
            set;
        } = "2ebe90e2-436f-4a2e-954e-d616d9aace71";

        public SliderSkinDefine SliderSkinDefine { get; set; } = new SliderSkinDefine();

        protected override void OnApply(GameObject target)
        {
            var
                unitySlider = target.GetComponent<UnitySlider>();

            var
                backgroundImage = unitySlider.Background;
            // Each image part is registered on the image's own GameObject, not on the slider root.
            RegisterAsSkin(backgroundImage.gameObject, new UnityImageSkinSuite() { DefaultIdentifier = DefaultIdentifier, AssetName = SliderSkinDefine.BackgroundNormal });

            var
                fillImage = unitySlider.Fill;
            RegisterAsSkin(fillImage.gameObject, new UnityImageSkinSuite() { DefaultIdentifier = DefaultIdentifier, AssetName = SliderSkinDefine.FillNormal });

            var
                handleImage = unitySlider.Handle;
            RegisterAsSkin(handleImage.gameObject, new UnityImageSkinSuite() { DefaultIdentifier = DefaultIdentifier, AssetName = SliderSkinDefine.HandleNormal });

            // Only this selectable-state suite is registered on the slider root GameObject.
            var
                selectableControl = new SelectableSkinSuite(unitySlider.ControlSelectable)
                {
                    DefaultIdentifier = DefaultIdentifier,
                    Highlight = SliderSkinDefine.HandleHighlight,
                    Pressed = SliderSkinDefine.HandlePressed,
                    Disable = SliderSkinDefine.HandleDisabled,
                };

            RegisterAsSkin(unitySlider.gameObject, selectableControl);
        }
    }
}
