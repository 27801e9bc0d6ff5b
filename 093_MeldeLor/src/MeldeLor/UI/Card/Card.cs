using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The parts of a card by child name, and the card sizes.
    /// </summary>
    public static class CardUtils
    {
        public static Vector2 GetCardSize(Card.Card.Style style)
        {
            switch (style)
            {
                case Card.Card.Style.Audio: return new Vector2(260, 80);
                case Card.Card.Style.BigImage: return new Vector2(240, 180);
                default: return new Vector2(160, 200);
            }
        }

        public static GameObject GetImage(this GameObject card) { return Part(card, "Image"); }
        public static GameObject GetTextBg(this GameObject card) { return Part(card, "TextBg"); }
        public static GameObject GetLeftButton(this GameObject card) { return Part(card, "LeftButton"); }
        public static GameObject GetRightButton(this GameObject card) { return Part(card, "RightButton"); }
        public static GameObject GetRightBg(this GameObject card) { return Part(card, "RightBg"); }
        public static GameObject GetDownloadButton(this GameObject card) { return Part(card, "RightBg/DownloadButton"); }
        public static GameObject GetCorner(this GameObject card) { return Part(card, "Corner"); }

        private static GameObject Part(GameObject card, string path)
        {
            return card.transform.Find(path).gameObject;
        }
    }

}

namespace MeldeLor.UI.Card
{
    /// <summary>
    /// A selectable card (a Toggle) in one of three layouts; the style shows the parts its layout
    /// has and sizes the card.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class Card : MonoBehaviour
    {
        public enum Style
        {
            Audio = 0,
            Resources = 1,
            BigImage = 2,
        }

        [SerializeField]
        private Style _cardStyle = Style.Resources;

        public Style CardStyle
        {
            get { return _cardStyle; }
            set
            {
                _cardStyle = value;
                ApplyStyle();
            }
        }

        private void Awake()
        {
            ApplyStyle();
        }

        private void ApplyStyle()
        {
            var go = gameObject;
            var audio = _cardStyle == Style.Audio;
            var resources = _cardStyle == Style.Resources;
            go.GetLeftButton().SetActive(audio || resources);
            go.GetRightButton().SetActive(audio || resources);
            go.GetCorner().SetActive(audio || resources);
            go.GetRightBg().SetActive(audio);
            go.GetDownloadButton().SetActive(audio);
            ((RectTransform)transform).sizeDelta = CardUtils.GetCardSize(_cardStyle);
        }
    }

    /// <summary>
    /// Builds a card with every part any layout uses; Card shows the ones of its style.
    /// </summary>
    public class CardCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Card", CardUtils.GetCardSize(Card.Style.Resources));
            var background = root.AddComponent<Image>();
            background.type = Image.Type.Sliced;
            var toggle = root.AddComponent<Toggle>();
            toggle.targetGraphic = background;
            toggle.isOn = false;

            var image = UICreator.CreateUIObject("Image", root);
            new ImageCreator().Create(image);
            var imageRect = image.GetComponent<RectTransform>();
            UICreator.Stretch(imageRect);
            imageRect.offsetMin = new Vector2(0, 30);

            var textBg = new UguiButtonCreator().Create();
            textBg.name = "TextBg";
            Utility.SetParentAndAlign(textBg, root);
            var textBgRect = textBg.GetComponent<RectTransform>();
            textBgRect.anchorMin = Vector2.zero;
            textBgRect.anchorMax = new Vector2(1, 0);
            textBgRect.pivot = new Vector2(0.5f, 0);
            textBgRect.sizeDelta = new Vector2(0, 30);
            textBg.GetComponentInChildren<Text>().text = "标题";

            CreateButton(root, "LeftButton", new Vector2(0, 1), new Vector2(12, -12));
            CreateButton(root, "RightButton", new Vector2(1, 1), new Vector2(-12, -12));

            var rightBg = UICreator.CreateUIObject("RightBg", root);
            rightBg.AddComponent<Image>();
            var rightBgRect = rightBg.GetComponent<RectTransform>();
            rightBgRect.anchorMin = new Vector2(1, 0);
            rightBgRect.anchorMax = Vector2.one;
            rightBgRect.pivot = new Vector2(1, 0.5f);
            rightBgRect.sizeDelta = new Vector2(60, 0);
            CreateButton(rightBg, "DownloadButton", new Vector2(0.5f, 0.5f), Vector2.zero);

            var corner = UICreator.CreateUIObject("Corner", root);
            new ImageCreator().Create(corner);
            var cornerRect = corner.GetComponent<RectTransform>();
            cornerRect.anchorMin = cornerRect.anchorMax = new Vector2(1, 1);
            cornerRect.pivot = new Vector2(1, 1);
            cornerRect.sizeDelta = new Vector2(24, 24);

            root.AddComponent<Card>();
            return root;
        }

        private static void CreateButton(GameObject parent, string name, Vector2 anchor, Vector2 position)
        {
            var button = new UguiButtonCreator().Create();
            button.name = name;
            Utility.SetParentAndAlign(button, parent);
            var rect = button.GetComponent<RectTransform>();
            rect.anchorMin = rect.anchorMax = anchor;
            rect.sizeDelta = new Vector2(24, 24);
            rect.anchoredPosition = position;
            button.GetComponentInChildren<Text>().text = string.Empty;
        }
    }
}
