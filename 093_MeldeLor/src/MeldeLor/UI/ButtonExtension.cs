using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Holds the parts of a button made by ButtonCreator (its "Text" and "Icon" children) and shows
    /// them by ButtonStyle.
    /// </summary>
    [DisallowMultipleComponent]
    public class ButtonExtension : MonoBehaviour
    {
        [SerializeField]
        private ButtonStyle _buttonStyle = ButtonStyle.TextOnly;

        public Button Button { get; private set; }
        public Text Text { get; private set; }
        public Image Icon { get; private set; }
        public TextSelectableColor TextSelectableColor { get; set; }

        public ButtonStyle ButtonStyle
        {
            get { return _buttonStyle; }
            set
            {
                _buttonStyle = value;
                ApplyStyle();
            }
        }

        /// <summary>
        /// Looks the parts up; called by the creator once the children exist.
        /// </summary>
        public void RegisterComponent()
        {
            Button = GetComponent<Button>();
            var text = transform.Find("Text");
            Text = text != null ? text.GetComponent<Text>() : null;
            var icon = transform.Find("Icon");
            Icon = icon != null ? icon.GetComponent<Image>() : null;
        }

        private void ApplyStyle()
        {
            if (Button == null) RegisterComponent();
            bool showText = _buttonStyle == ButtonStyle.TextOnly || _buttonStyle == ButtonStyle.IconAndText;
            bool showIcon = _buttonStyle == ButtonStyle.IconOnly || _buttonStyle == ButtonStyle.IconAndText;
            if (Text != null) Text.gameObject.SetActive(showText);
            if (Icon != null) Icon.gameObject.SetActive(showIcon);
        }
    }
}
