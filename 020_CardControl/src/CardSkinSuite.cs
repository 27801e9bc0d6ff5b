/*
 * Skins a card's GameObject, first its toggle states and then the parts that its current card
 * style contains. The toggle part registers a selectable suite on the control's ControlSelectable
 * and image suites on the checkmark and background, all driven by CardSkinDefine. Then a switch on
 * the card style picks the corner, side-button, download and title skins that the style uses. The
 * part-skinning helpers mirror the parts that CardControl mounts for each style. Any style outside
 * the three handled ones throws.
 */
using Autofac;
using MeldeLor.UI;
using MeldeLor.UI.Card;
using MeldeLor.UI.Skin.Core;
using UICommon._3dpControl;
using UnityEngine;

namespace CardControl
{
    [RegisterAttribute(typeof(SkinSuiteBase), typeof(CardControl))]
    public class CardSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "3795df4f-9ed8-4751-82d4-a7311e0a0961";

        public CardSkinDefine CardSkinDefine { get; set; } = new CardSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // Runs before the style switch and needs a CardControl on the target whose
            // ControlSelectable was already set in OnAwake.
            ApplyToggle(target);
            var card = target.GetComponent<Card>();
            switch (card.CardStyle)
            {
                case Card.Style.Audio:
                    ApplyAudio(target);
                    break;
                case Card.Style.Resources:
                    ApplyResources(target);
                    break;
                case Card.Style.BigImage:
                    ApplyBigImage(target);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private void ApplyToggle(GameObject target)
        {
            var control = target.GetComponent<CardControl>();
            // The pressed transition reuses the Selected asset, so a pressed card looks like a
            // selected one.
            var selectableSkinSuite =
                new UICommon._3dpControl.ControlTransition.SelectableSkinSuite(control.ControlSelectable)
                {
                    DefaultIdentifier = DefaultIdentifier,
                    Highlight = CardSkinDefine.Highlight,
                    Pressed = CardSkinDefine.Selected,
                    Disable = CardSkinDefine.Disable
                };

            RegisterAsSkin(target, selectableSkinSuite);

            var imageSkinSuite = new ImageControl.ImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = new ImageSkinDefine {AssetName = CardSkinDefine.Selected}
            };

            // The checkmark shows the Selected asset and the toggle target shows Normal, so
            // switching isOn swaps the card between the two looks.
            RegisterAsSkin(target.GetToggleCheckmark(), imageSkinSuite);

            var imageSkinSuite1 = new ImageControl.ImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = new ImageSkinDefine {AssetName = CardSkinDefine.Normal}
            };

            RegisterAsSkin(target.GetToggleTarget(), imageSkinSuite1);
        }

        private void ApplyAudio(GameObject target)
        {
            // Audio skins the corner, both side buttons and the download button, but not the
            // title.
            ApplyCorner(target.GetCorner());
            ApplyBtn(target);
            ApplyDownload(target);
        }

        private void ApplyResources(GameObject target)
        {
            ApplyCorner(target.GetCorner());
            ApplyTitle(target.GetTextBg());
            ApplyBtn(target);
        }

        /// <summary>
        /// BigImage has only a title to skin, matching the two parts CardControl mounts for it.
        /// </summary>
        private void ApplyBigImage(GameObject target)
        {
            ApplyTitle(target.GetTextBg());
        }

        private void ApplyBtn(GameObject target)
        {
            // One default button suite is registered for both side buttons together.
            RegisterAsSkin(new[] {target.GetLeftButton(), target.GetRightButton()}, new ButtonControl.ButtonSkinSuite());
        }

        private void ApplyDownload(GameObject target)
        {
            // All four states use the same Download asset, so the download button looks the same
            // whether normal, highlighted, pressed or disabled.
            var skinDefine = new ButtonSkinDefine
            {
                Normal = CardSkinDefine.Download,
                Highlight = CardSkinDefine.Download,
                Pressed = CardSkinDefine.Download,
                Disable = CardSkinDefine.Download
            };
            var skinSuite = new ButtonControl.ButtonSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = skinDefine
            };
            RegisterAsSkin(target.GetDownloadButton(), skinSuite);
        }

        private void ApplyCorner(GameObject target)
        {
            // The nested initializer sets AssetName on the ImageSkinDefine the suite already holds
            // instead of assigning a new one.
            RegisterAsSkin(target, new ImageControl.ImageSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine =
                {
                    AssetName = CardSkinDefine.Corner
                }
            });
        }

        private void ApplyTitle(GameObject target)
        {
            // The title is skinned as a button, with each of its four states mapped to its own
            // title asset.
            RegisterAsSkin(target, new ButtonControl.ButtonSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = new ButtonSkinDefine
                {
                    Normal = CardSkinDefine.TitleNormal,
                    Highlight = CardSkinDefine.TitleHighlight,
                    Pressed = CardSkinDefine.TitleSelected,
                    Disable = CardSkinDefine.TitleDisable
                }
            });
        }
    }
}
