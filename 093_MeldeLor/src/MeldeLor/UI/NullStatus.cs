using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// An empty-state block: the background is this object's Image, with an "Icon" image, a "Text" and a
    /// "Button" child (as NullStatusCreator builds them). The style decides which of the icon and the button show,
    /// and SetElementDefaultPosition lays the shown ones out one below the other, centred.
    /// </summary>
    public class NullStatus : MonoBehaviour
    {
        public enum NullStatusStyle
        {
            IconAndText,
            IconTextAndButton,
            TextAndButton,
        }

        [SerializeField]
        private NullStatusStyle _style = NullStatusStyle.IconTextAndButton;

        /// <summary>
        /// Raised when the button is clicked.
        /// </summary>
        public UnityEvent ButtonClickEvent = new UnityEvent();

        private RectTransform _icon;
        private RectTransform _text;
        private RectTransform _button;

        public NullStatusStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                ApplyStyle();
            }
        }

        private void Awake()
        {
            _icon = (RectTransform)transform.Find("Icon");
            _text = (RectTransform)transform.Find("Text");
            _button = (RectTransform)transform.Find("Button");
            _button.GetComponent<Button>().onClick.AddListener(() => ButtonClickEvent.Invoke());
            ApplyStyle();
        }

        private void ApplyStyle()
        {
            if (_icon == null) return;
            _icon.gameObject.SetActive(_style != NullStatusStyle.TextAndButton);
            _button.gameObject.SetActive(_style != NullStatusStyle.IconAndText);
            SetElementDefaultPosition();
        }

        /// <summary>
        /// Puts the shown elements back in the style's default place: stacked in the middle, 10 apart.
        /// </summary>
        public void SetElementDefaultPosition()
        {
            const float spacing = 10;
            var shown = new[] { _icon, _text, _button };
            float height = -spacing;
            foreach (var element in shown)
                if (element.gameObject.activeSelf) height += element.sizeDelta.y + spacing;
            float top = height / 2;
            foreach (var element in shown)
            {
                if (!element.gameObject.activeSelf) continue;
                element.anchorMin = element.anchorMax = element.pivot = new Vector2(0.5f, 0.5f);
                element.anchoredPosition = new Vector2(0, top - element.sizeDelta.y / 2);
                top -= element.sizeDelta.y + spacing;
            }
        }
    }
}
