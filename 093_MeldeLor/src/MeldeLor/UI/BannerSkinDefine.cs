/*
 * Holds the sprite asset names for a banner panel: one base asset, plus normal, disabled,
 * highlighted and pressed names for each of its previous-page and next-page buttons, all as
 * editable public fields.
 */
using UnityEngine;
namespace MeldeLor.UI
{
    public class BannerSkinDefine
    {
        public string AssetName = "轮播_面板_底板";
        public string BannerPreviewNormal = "轮播_面板_上一页_normal";
        public string BannerPreviewDisable = "轮播_面板_上一页_disabled";
        public string BannerPreviewHighlighted = "轮播_面板_上一页_highlighted";
        public string BannerPreviewPressed = "轮播_面板_上一页_pressed";
        public string BannerNextviewNormal = "轮播_面板_下一页_normal";
        public string BannerNextviewDisable = "轮播_面板_下一页_disabled";
        public string BannerNextviewHighlighted = "轮播_面板_下一页_highlighted";
        public string BannerNextviewPressed = "轮播_面板_下一页_pressed";
    }
}
