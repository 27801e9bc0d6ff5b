/*
 * Skins a card according to its CardStyle by driving shared image and button skin suites. Each
 * apply step first sets the suite's DefaultIdentifier and skin definition, then calls Apply on one
 * part found through CardUtils. The asset names come from CardSkinDefine, whose defaults can be
 * replaced per instance. A style with no case throws.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI.Card
{
    public class CardLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "Card_@1x";

        public CardSkinDefine CardSkinDefine { get; set; } = new CardSkinDefine();

        /// <summary>
        /// Reused across calls and reconfigured before every Apply, so the definition in use is
        /// whichever was assigned last.
        /// </summary>
        private readonly ImageLocalSkinSuite _imageLocalSkinSuite = new ImageLocalSkinSuite();
        private readonly ButtonLocalSkinSuite _buttonLocalSkinSuite = new ButtonLocalSkinSuite();

        public void Apply(GameObject target)
        {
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
                    // Any Card.Style value not listed above ends here, so adding a style needs a
                    // case.
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private void ApplyAudio(GameObject target)
        {
            var imageSkinDefine = new ImageSkinDefine();
            _imageLocalSkinSuite.DefaultIdentifier = DefaultIdentifier;
            _imageLocalSkinSuite.ImageSkinDefine = imageSkinDefine;
            imageSkinDefine.AssetName = CardSkinDefine.Normal;
            // The background uses the Normal panel asset. The download button below gets the
            // Download icon in all four states, so pressing or disabling it shows no change.
            _imageLocalSkinSuite.Apply(CardUtils.GetRightBg(target));

            var buttonLocalSkinSuite = new ButtonLocalSkinSuite();
            buttonLocalSkinSuite.Apply(CardUtils.GetRightButton(target));
            buttonLocalSkinSuite.Apply(CardUtils.GetLeftButton(target));

            var buttonSkinDefine = new ButtonSkinDefine
            {
                Normal = CardSkinDefine.Download,
                Highlight = CardSkinDefine.Download,
                Pressed = CardSkinDefine.Download,
                Disable = CardSkinDefine.Download
            };
            _buttonLocalSkinSuite.DefaultIdentifier = DefaultIdentifier;
            _buttonLocalSkinSuite.ButtonSkinDefine = buttonSkinDefine;
            _buttonLocalSkinSuite.Apply(CardUtils.GetDownloadButton(target));

            // Alpha 0 hides these images without removing them. They stay hidden until something
            // else changes their colour again.
            CardUtils.GetLeftButton(target).GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
            CardUtils.GetRightButton(target).GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
            CardUtils.GetTextBg(target).GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
        }

        private void ApplyResources(GameObject target)
        {
            var imageSkinDefine = new ImageSkinDefine();
            _imageLocalSkinSuite.DefaultIdentifier = DefaultIdentifier;
            _imageLocalSkinSuite.ImageSkinDefine = imageSkinDefine;
            // The same definition object is reused for two parts. AssetName is changed between the
            // calls, so each Apply must run right after its own assignment.
            imageSkinDefine.AssetName = CardSkinDefine.Corner;
            _imageLocalSkinSuite.Apply(CardUtils.GetCorner(target));
            imageSkinDefine.AssetName = CardSkinDefine.TitleNormal;
            _imageLocalSkinSuite.Apply(CardUtils.GetTextBg(target));

            var buttonLocalSkinSuite = new ButtonLocalSkinSuite();
            buttonLocalSkinSuite.Apply(CardUtils.GetRightButton(target));
            buttonLocalSkinSuite.Apply(CardUtils.GetLeftButton(target));
        }

        private void ApplyBigImage(GameObject target)
        {
            var imageSkinDefine = new ImageSkinDefine {AssetName = CardSkinDefine.TitleNormal};
            _imageLocalSkinSuite.DefaultIdentifier = DefaultIdentifier;
            _imageLocalSkinSuite.ImageSkinDefine = imageSkinDefine;
            _imageLocalSkinSuite.Apply(CardUtils.GetTextBg(target));
        }

        private void ApplyBase(GameObject target)
        {
            var imageSkinDefine = new ImageSkinDefine {AssetName = CardSkinDefine.TitleNormal};
            _imageLocalSkinSuite.DefaultIdentifier = DefaultIdentifier;
            _imageLocalSkinSuite.ImageSkinDefine = imageSkinDefine;
            _imageLocalSkinSuite.Apply(CardUtils.GetTextBg(target));
        }
    }

    /// <summary>
    /// Asset names looked up by the skin suites. Each property is a default that can be replaced
    /// before Apply runs.
    /// </summary>
    public class CardSkinDefine
    {
        public string Highlight { get; set; } = "卡片_面板_底板_highlighted";
        public string Disable { get; set; } = "卡片_面板_底板_disabled";
        public string Normal { get; set; } = "卡片_面板_底板_normal";
        public string Selected { get; set; } = "卡片_面板_底板_selected";

        public string TitleHighlight { get; set; } = "卡片_面板_标题栏_highlighted";
        public string TitleDisable { get; set; } = "卡片_面板_标题栏_disabled";
        public string TitleNormal { get; set; } = "卡片_面板_标题栏_normal";
        public string TitleSelected { get; set; } = "卡片_面板_标题栏_selected";
        public string Corner { get; set; } = "卡片_面板_角标";

        public string Download { get; set; } = "图标_下载_纯色_32px";
    }
}
