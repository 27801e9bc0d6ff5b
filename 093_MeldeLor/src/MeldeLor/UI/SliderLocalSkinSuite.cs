/*
 * Applies a local skin to an object built like the SliderExtension prefab. The background, fill
 * and handle images each get a four-state sprite set taken from SliderSkinDefine. The child
 * InputField gets its default local skins. The node icon gets circle and rectangle sprites. All
 * sprite suites share DefaultIdentifier as their fallback key.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class SliderLocalSkinSuite : ISkinSuite
    {
        /// <summary>
        /// 默认标识，如果 Image、RawImage、InputField 和 Toggle
        /// 都没有对应的默认标识的值，那么就会用这个这个键取值
        /// </summary>
        public string DefaultIdentifier { get; set; } = "Slider_@1x";
        public SliderSkinDefine SliderSkinDefine { get; set; } = new SliderSkinDefine();

        public void Apply(GameObject target)
        {
            // These child paths match the ones SliderExtension.Awake looks up; a missing child
            // makes Find return null, and .gameObject then throws.
            GameObject background = target.transform.Find("Background").gameObject;
            var imageSpriteSwapLocalSkinSuite = new ImageSpriteSwapLocalSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                Normal = this.SliderSkinDefine.BackgroundNormal,
                Highlight = this.SliderSkinDefine.BackgroundHighlight,
                Pressed = this.SliderSkinDefine.BackgroundPressed,
                Disable = this.SliderSkinDefine.BackgroundDisable
            };
            imageSpriteSwapLocalSkinSuite.Apply(background);


            GameObject fill = target.transform.Find("Fill Area/Fill").gameObject;
            var fillSkinSuite = new ImageSpriteSwapLocalSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                Normal = this.SliderSkinDefine.FillNormal,
                Highlight = this.SliderSkinDefine.FillHighlight,
                Pressed = this.SliderSkinDefine.FillPressed,
                Disable = this.SliderSkinDefine.FillDisable
            };
            fillSkinSuite.Apply(fill);


            GameObject handle = target.transform.Find("Handle Slide Area/Handle").gameObject;
            var imageSpriteSwapLocalSkinSuite2 = new ImageSpriteSwapLocalSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                Normal = this.SliderSkinDefine.HandleNormal,
                Highlight = this.SliderSkinDefine.HandleHighlight,
                Pressed = this.SliderSkinDefine.HandlePressed,
                Disable = this.SliderSkinDefine.HandleDisabled
            };
            imageSpriteSwapLocalSkinSuite2.Apply(handle);


            InputFieldLocalSkins inpuftFieldLocalSkins = new InputFieldLocalSkins();
            // The input field gets InputFieldLocalSkins with its own defaults; neither
            // DefaultIdentifier nor SliderSkinDefine is passed to it.
            inpuftFieldLocalSkins.Apply(target.transform.Find("InputField").gameObject);


            // The target must carry a SliderExtension. A missing NodeIcon is created here, as
            // Awake does, so the icon suite always has an object to fill.
            SliderExtension sliderExtension = target.GetComponent<SliderExtension>();
            if (sliderExtension.NodeIcon == null)
                sliderExtension.NodeIcon = new SliderNodeIcon();

            // Node icons have only Normal and Disable sprites per shape, unlike the four-state
            // image parts.
            var sliderNodeIconSkinSuite = new SliderNodeIconSkinSuite()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                CircleNormal = this.SliderSkinDefine.NodeStyleCircleNormal,
                CircleDisable = this.SliderSkinDefine.NodeStyleCircleDisable,
                RectangleNormal = this.SliderSkinDefine.NodeStyleRectangleNormal,
                RectangleDisable = this.SliderSkinDefine.NodeStyleRectangleDisable
            };
            sliderNodeIconSkinSuite.Apply(sliderExtension.NodeIcon);
        }
    }
}
