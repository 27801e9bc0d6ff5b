/*
 * Skins a time picker built by TimePickerCreator, finding each child through a fixed path and
 * handing it to a smaller suite. The input field gets the panel sprites, and the clear button and
 * icon get their own sprites. The three columns and the AM/PM toggles use nested suites with their
 * own identifiers, and the AM/PM strip reuses the icon suite with the panel sprite. Every path
 * must exist, because Find returns null and reading gameObject from it throws. SkinDefine can be
 * replaced or edited before Apply to change the asset names.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class TimePickerLocalSkinSuite : ISkinSuite
    {
        /// <summary>
        /// Passed on to the input field, clear button and icon suites; the column and toggle suites
        /// keep their own identifiers.
        /// </summary>
        public string DefaultIdentifier { get; set; } = "TimePicker_@1x";
        public TimePickerSkinDefine SkinDefine = new TimePickerSkinDefine();

        public void Apply(GameObject target)
        {
            var inputfieldSuite = new InputFieldLocalSkins
            {
                DefaultIdentifier = DefaultIdentifier,
                InputFieldSkinDefine = new InputFieldSkinDefine
                {
                    Normal = SkinDefine.PanelNormal,
                    Highlight = SkinDefine.PanelHighlighted,
                    Pressed = SkinDefine.PanelPressed,
                    Disable = SkinDefine.PanelDisabled
                }
            };
            inputfieldSuite.Apply(target.transform.Find("InputField").gameObject);

            var cleanBtnSuite = new ButtonLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = SkinDefine.CleanButtonNormal,
                    Highlight = SkinDefine.CleanButtonHighlighted,
                    Pressed = SkinDefine.CleanButtonPressed,
                    Disable = SkinDefine.CleanButtonNormal
                }
            };
            // The clear button reuses its normal sprite for the disabled state.
            cleanBtnSuite.Apply(target.transform.Find("InputField/CleanButton").gameObject);

            var iconSuite = new ImageLocalSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = new ImageSkinDefine {AssetName = SkinDefine.TimeIcon}
            };
            iconSuite.Apply(target.transform.Find("InputField/Icon").gameObject);

            // One instance serves all three columns, since it holds no per-target state.
            var scrollviewSkin = new InternalScrollviewLocalSkinSuite();
            scrollviewSkin.Apply(target.transform.Find("PickerPanel/HourView").gameObject);
            scrollviewSkin.Apply(target.transform.Find("PickerPanel/MinuteView").gameObject);
            scrollviewSkin.Apply(target.transform.Find("PickerPanel/SecondView").gameObject);

            // Reuses the icon suite and its define, switching the asset name to the panel sprite.
            // This must come after the icon's Apply, which used the same define.
            iconSuite.ImageSkinDefine.AssetName = SkinDefine.PanelNormal;
            iconSuite.Apply(target.transform.Find("PickerPanel/ExtendPanel").gameObject);

            var toggle = new InternalToggleLocalSkinSuite();
            toggle.Apply(target.transform.Find("PickerPanel/ExtendPanel/AmToggle").gameObject);
            toggle.Apply(target.transform.Find("PickerPanel/ExtendPanel/PmToggle").gameObject);

            // Only Normal and Disable are set, and DefaultIdentifier is left at the button suite's
            // own value rather than taken from this suite.
            var templateBtn = new ButtonLocalSkinSuite
            {
                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = string.Empty,
                    Disable = string.Empty
                }
            };
            templateBtn.Apply(target.transform.Find("Template").gameObject);
        }

        /// <summary>
        /// Sets a scroll view's background sprite in SkinSuiteUtility.Load's callback, on the Image
        /// and also on its ImageExtend if present. It then skins the "Scrollbar Vertical" child
        /// when that child exists and skips it otherwise.
        /// </summary>
        internal class InternalScrollviewLocalSkinSuite
        {
            public string DefaultIdentifier { get; set; } = "ScrollView_@1x";

            public ScrollviewSkinDefine ScrollviewSkinDefine { get; set; } = new ScrollviewSkinDefine();

            public void Apply(GameObject target)
            {
                SkinSuiteUtility.Load(DefaultIdentifier, ScrollviewSkinDefine.Background, sprite =>
                {
                    var image = target.GetComponent<UnityEngine.UI.Image>();
                    image.sprite = sprite;
                    var imageAgent = image.GetComponent<ImageExtend>();
                    if (imageAgent != null)
                    {
                        imageAgent.SourceImage = sprite;
                    }
                });
                var scrollbarSkin = new ScrollbarLocalSkinSuite();
                var scrollbar = target.transform.Find("Scrollbar Vertical");
                if (scrollbar != null) scrollbarSkin.Apply(scrollbar.gameObject);
            }
        }

        /// <summary>
        /// Skins a toggle with one ImageSkinDefine shared by two Apply calls. Background gets the
        /// Normal sprite, then the define is switched to Pressed for Checkmark. Finally the toggle
        /// root gets the highlight, pressed and disabled transition sprites. The asset names come
        /// from a fresh ButtonSkinDefine's defaults unless the property is set first.
        /// </summary>
        internal class InternalToggleLocalSkinSuite
        {
            public string DefaultIdentifier { get; set; } = "Button_@1x";

            public ButtonSkinDefine ButtonSkinDefine { get; set; } = new ButtonSkinDefine();

            public void Apply(GameObject target)
            {
                var imageSuite = new ImageSkinDefine();
                var background = new ImageLocalSkinSuite
                {
                    DefaultIdentifier = DefaultIdentifier,
                    ImageSkinDefine = imageSuite
                };
                imageSuite.AssetName = ButtonSkinDefine.Normal;
                background.Apply(target.transform.Find("Background").gameObject);

                imageSuite.AssetName = ButtonSkinDefine.Pressed;
                background.Apply(target.transform.Find("Background/Checkmark").gameObject);

                var selectSkinSuite = new SelectableLocalSkinSuite
                {
                    DefaultIdentifier = DefaultIdentifier,
                    Highlight = ButtonSkinDefine.Highlight,
                    Pressed = ButtonSkinDefine.Pressed,
                    Disable = ButtonSkinDefine.Disable
                };
                selectSkinSuite.Apply(target);
            }
        }
    }
}
