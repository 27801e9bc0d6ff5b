using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.Card
{
    /// <summary>
    /// A card's parts as extension methods (CardUtils' accessors), and its toggle's target and
    /// checkmark, for the files that import MeldeLor.UI.Card.
    /// </summary>
    public static class CardExtension
    {
        public static GameObject GetImage(this GameObject card) { return CardUtils.GetImage(card); }
        public static GameObject GetTextBg(this GameObject card) { return CardUtils.GetTextBg(card); }
        public static GameObject GetLeftButton(this GameObject card) { return CardUtils.GetLeftButton(card); }
        public static GameObject GetRightButton(this GameObject card) { return CardUtils.GetRightButton(card); }
        public static GameObject GetRightBg(this GameObject card) { return CardUtils.GetRightBg(card); }
        public static GameObject GetDownloadButton(this GameObject card) { return CardUtils.GetDownloadButton(card); }
        public static GameObject GetCorner(this GameObject card) { return CardUtils.GetCorner(card); }

        /// <summary>The toggle's target graphic (the card's background).</summary>
        public static GameObject GetToggleTarget(this GameObject card) { return card.GetComponent<Toggle>().targetGraphic.gameObject; }

        /// <summary>The toggle's checkmark graphic, shown while the card is selected.</summary>
        public static GameObject GetToggleCheckmark(this GameObject card) { return card.GetComponent<Toggle>().graphic.gameObject; }
    }
}
