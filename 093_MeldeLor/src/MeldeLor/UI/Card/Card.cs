using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The parts of a card by child name, and the card sizes. The same accessors are extension
    /// methods in MeldeLor.UI.Card (CardExtension).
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

        public static GameObject GetImage(GameObject card) { return Part(card, "Image"); }
        public static GameObject GetTextBg(GameObject card) { return Part(card, "TextBg"); }
        public static GameObject GetLeftButton(GameObject card) { return Part(card, "LeftButton"); }
        public static GameObject GetRightButton(GameObject card) { return Part(card, "RightButton"); }
        public static GameObject GetRightBg(GameObject card) { return Part(card, "RightBg"); }
        public static GameObject GetDownloadButton(GameObject card) { return Part(card, "RightBg/DownloadButton"); }
        public static GameObject GetCorner(GameObject card) { return Part(card, "Corner"); }

        private static GameObject Part(GameObject card, string path)
        {
            return card.transform.Find(path).gameObject;
        }
    }

}

namespace MeldeLor.UI.Card
{
    /// <summary>
    /// A selectable card (a Toggle whose target is the "Background" child and whose checkmark the
    /// "Checkmark" child) in one of three layouts; its style builds the parts its layout has and
    /// sizes the card. The borders extend the background and checkmark beyond the card's rect.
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

        private static readonly string[] PartNames = { "Image", "TextBg", "LeftButton", "RightButton", "RightBg", "Corner" };

        [SerializeField]
        private Style _cardStyle = Style.Resources;
        [SerializeField]
        private float _leftBorder, _rightBorder, _topBorder, _botBorder;

        /// <summary>
        /// Setting another style builds the parts of that layout anew.
        /// </summary>
        public Style CardStyle
        {
            get { return _cardStyle; }
            set
            {
                if (_cardStyle != value) CreateStyle(value);
            }
        }

        public float LeftBorder { get { return _leftBorder; } set { _leftBorder = value; ApplyBorder(); } }
        public float RightBorder { get { return _rightBorder; } set { _rightBorder = value; ApplyBorder(); } }
        public float TopBorder { get { return _topBorder; } set { _topBorder = value; ApplyBorder(); } }
        public float BotBorder { get { return _botBorder; } set { _botBorder = value; ApplyBorder(); } }

        /// <summary>
        /// Destroys the parts of the current layout and builds those of the given style.
        /// </summary>
        public void CreateStyle(Style style)
        {
            _cardStyle = style;
            foreach (var name in PartNames)
            {
                var part = transform.Find(name);
                if (part != null) DestroyImmediate(part.gameObject);
            }
            CardCreator.CreateParts(gameObject, style);
            ((RectTransform)transform).sizeDelta = CardUtils.GetCardSize(style);
        }

        private void ApplyBorder()
        {
            var toggle = GetComponent<Toggle>();
            foreach (var graphic in new Graphic[] { toggle.targetGraphic, toggle.graphic })
            {
                if (graphic == null) continue;
                graphic.rectTransform.offsetMin = new Vector2(-_leftBorder, -_botBorder);
                graphic.rectTransform.offsetMax = new Vector2(_rightBorder, _topBorder);
            }
        }
    }

    /// <summary>
    /// Builds a card: the toggle with its background and checkmark, then the parts of the
    /// Resources layout.
    /// </summary>
    public class CardCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Card", CardUtils.GetCardSize(Card.Style.Resources));
            var toggle = root.AddComponent<Toggle>();
            toggle.targetGraphic = CreateStretchedImage("Background", root);
            toggle.graphic = CreateStretchedImage("Checkmark", root);
            toggle.isOn = false;
            root.AddComponent<Card>().CreateStyle(Card.Style.Resources);
            return root;
        }

        private static Image CreateStretchedImage(string name, GameObject root)
        {
            var go = UICreator.CreateUIObject(name, root);
            new ImageCreator().Create(go);
            UICreator.Stretch(go.GetComponent<RectTransform>());
            var image = go.GetComponent<Image>();
            image.type = Image.Type.Sliced;
            return image;
        }

        /// <summary>
        /// The parts a layout has: every style an image and a title bar; Audio and Resources the
        /// two top buttons and the corner; Audio the right panel with its download button.
        /// </summary>
        internal static void CreateParts(GameObject root, Card.Style style)
        {
            var image = UICreator.CreateUIObject("Image", root);
            new ImageCreator().Create(image);
            var imageRect = image.GetComponent<RectTransform>();
            UICreator.Stretch(imageRect);
            imageRect.offsetMin = new Vector2(0, 30);

            var textBg = new ButtonCreator().Create();
            textBg.name = "TextBg";
            Utility.SetParentAndAlign(textBg, root);
            var textBgRect = textBg.GetComponent<RectTransform>();
            textBgRect.anchorMin = Vector2.zero;
            textBgRect.anchorMax = new Vector2(1, 0);
            textBgRect.pivot = new Vector2(0.5f, 0);
            textBgRect.sizeDelta = new Vector2(0, 30);
            textBg.transform.Find("Text").GetComponent<Text>().text = "标题";
            if (style == Card.Style.BigImage) return;

            CreateButton(root, "LeftButton", new Vector2(0, 1), new Vector2(12, -12));
            CreateButton(root, "RightButton", new Vector2(1, 1), new Vector2(-12, -12));

            if (style == Card.Style.Audio)
            {
                var rightBg = UICreator.CreateUIObject("RightBg", root);
                new ImageCreator().Create(rightBg);
                var rightBgRect = rightBg.GetComponent<RectTransform>();
                rightBgRect.anchorMin = new Vector2(1, 0);
                rightBgRect.anchorMax = Vector2.one;
                rightBgRect.pivot = new Vector2(1, 0.5f);
                rightBgRect.sizeDelta = new Vector2(60, 0);
                CreateButton(rightBg, "DownloadButton", new Vector2(0.5f, 0.5f), Vector2.zero);
            }

            var corner = UICreator.CreateUIObject("Corner", root);
            new ImageCreator().Create(corner);
            var cornerRect = corner.GetComponent<RectTransform>();
            cornerRect.anchorMin = cornerRect.anchorMax = new Vector2(1, 1);
            cornerRect.pivot = new Vector2(1, 1);
            cornerRect.sizeDelta = new Vector2(24, 24);
        }

        private static void CreateButton(GameObject parent, string name, Vector2 anchor, Vector2 position)
        {
            var button = new ButtonCreator().Create();
            button.name = name;
            Utility.SetParentAndAlign(button, parent);
            var rect = button.GetComponent<RectTransform>();
            rect.anchorMin = rect.anchorMax = anchor;
            rect.sizeDelta = new Vector2(24, 24);
            rect.anchoredPosition = position;
            button.transform.Find("Text").GetComponent<Text>().text = string.Empty;
        }
    }
}
