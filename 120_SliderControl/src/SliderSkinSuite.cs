/*
 * Registered in Autofac as the skin suite for SliderControl. On apply, it splits one
 * SliderSkinDefine into part suites. The background, fill and handle each get an extended image
 * suite with their normal, highlight, pressed and disabled asset names. The input field gets a
 * default input field suite. The node icon suite is registered on the slider root. Every part
 * suite except the input field uses this suite's DefaultIdentifier as its pack. The child paths
 * must match the ones SliderControl and SliderFactory use.
 */
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;

namespace SliderControl
{
    [Autofac.Register(typeof(SkinSuiteBase), typeof(SliderControl))]
    public class SliderSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// The pack identifier that this suite hands to each image and node icon suite.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "2ebe90e2-436f-4a2e-954e-d616d9aace71";
        /// <summary>
        /// The asset names for every part and state. It is a public field, so callers can replace
        /// or edit it before apply.
        /// </summary>
        public SliderSkinDefine SliderSkinDefine = new SliderSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // Find(...).gameObject throws if the hierarchy lacks this child.
            var background = target.transform.Find("Background").gameObject;
            var backgroundAsset = new UnityImageExtendSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                Normal = SliderSkinDefine.BackgroundNormal,
                Highlight = SliderSkinDefine.BackgroundHighlight,
                Pressed = SliderSkinDefine.BackgroundPressed,
                Disable = SliderSkinDefine.BackgroundDisable,
            };
            // The part suite applies on the child object, where it expects a UnityImageExtend
            // component.
            RegisterAsSkin(background, backgroundAsset);

            var fill = target.transform.Find("Fill Area/Fill").gameObject;
            var fillAsset = new UnityImageExtendSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                Normal = SliderSkinDefine.FillNormal,
                Highlight = SliderSkinDefine.FillHighlight,
                Pressed = SliderSkinDefine.FillPressed,
                Disable = SliderSkinDefine.FillDisable,
            };
            RegisterAsSkin(fill, fillAsset);

            var handle = target.transform.Find("Handle Slide Area/Handle").gameObject;
            var handleAsset = new UnityImageExtendSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                Normal = SliderSkinDefine.HandleNormal,
                Highlight = SliderSkinDefine.HandleHighlight,
                Pressed = SliderSkinDefine.HandlePressed,
                Disable = SliderSkinDefine.HandleDisabled,
            };
            RegisterAsSkin(handle, handleAsset);

            // inputField
            var inputField = target.transform.Find("InputField");
            // A default-constructed suite: none of SliderSkinDefine's names or this suite's
            // identifier are passed to the input field.
            RegisterAsSkin(inputField.gameObject, new UnityInputField.UnityInputFieldSkinSuite());

            // node icon
            var icon = new SliderNodeIconAssetSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                CircleNormal = SliderSkinDefine.NodeStyleCircleNormal,
                CircleDisable = SliderSkinDefine.NodeStyleCircleDisable,
                RectangleNormal = SliderSkinDefine.NodeStyleRectangleNormal,
                RectangleDisable = SliderSkinDefine.NodeStyleRectangleDisable,
            };
            // Registered on the root rather than a child, because the node icon suite looks up
            // SliderControl on the object it is given.
            RegisterAsSkin(target, icon);
        }
    }

}
