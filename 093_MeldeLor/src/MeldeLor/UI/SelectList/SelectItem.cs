using System;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// One entry of a SelectList: a toggle with its icon ("Background", the check graphic "Background/Checkmark") and
    /// "Label". Its look (font, sizes, state sprites) is set through these members; a change is reported through
    /// OnLookChanged, so the list's template item hands its look on to the items. The On*ColorChanged handlers are the
    /// list's: they colour the items' labels for one state.
    /// </summary>
    public class SelectItem : MonoBehaviour
    {
        public Action OnLookChanged;
        public Action<Color> OnNormalColorChanged;
        public Action<Color> OnHighlightedColorChanged;
        public Action<Color> OnPressedColorChanged;
        public Action<Color> OnDisabledColorChanged;

        public Toggle Toggle => GetComponent<Toggle>();

        private Image Icon => transform.Find("Background").GetComponent<Image>();

        private Text LabelText => transform.Find("Label").GetComponent<Text>();

        public string Label
        {
            get { return LabelText.text; }
            set { LabelText.text = value; }
        }

        public bool IsOn
        {
            get { return Toggle.isOn; }
            set { Toggle.isOn = value; }
        }

        public Font Font
        {
            get { return LabelText.font; }
            set { LabelText.font = value; Changed(); }
        }

        public FontStyle FontStyle
        {
            get { return LabelText.fontStyle; }
            set { LabelText.fontStyle = value; Changed(); }
        }

        public int FontSize
        {
            get { return LabelText.fontSize; }
            set { LabelText.fontSize = value; Changed(); }
        }

        public Vector2 Size
        {
            get { return ((RectTransform)transform).sizeDelta; }
            set
            {
                ((RectTransform)transform).sizeDelta = value;
                var layout = GetComponent<LayoutElement>();
                if (layout != null)
                {
                    layout.preferredWidth = value.x;
                    layout.preferredHeight = value.y;
                }
                Changed();
            }
        }

        public Vector2 IconSize
        {
            get { return Icon.rectTransform.sizeDelta; }
            set { Icon.rectTransform.sizeDelta = value; Changed(); }
        }

        public Sprite NormalSprite
        {
            get { return Icon.sprite; }
            set { Icon.sprite = value; Changed(); }
        }

        public Sprite HighlightedSprite
        {
            get { return Toggle.spriteState.highlightedSprite; }
            set { var state = Toggle.spriteState; state.highlightedSprite = value; Toggle.spriteState = state; Changed(); }
        }

        public Sprite PressedSprite
        {
            get { return Toggle.spriteState.pressedSprite; }
            set { var state = Toggle.spriteState; state.pressedSprite = value; Toggle.spriteState = state; Changed(); }
        }

        public Sprite DisabledSprite
        {
            get { return Toggle.spriteState.disabledSprite; }
            set { var state = Toggle.spriteState; state.disabledSprite = value; Toggle.spriteState = state; Changed(); }
        }

        /// <summary>Takes the other item's look (its label and state stay this item's).</summary>
        public void CopyLook(SelectItem from)
        {
            LabelText.font = from.Font;
            LabelText.fontStyle = from.FontStyle;
            LabelText.fontSize = from.FontSize;
            ((RectTransform)transform).sizeDelta = from.Size;
            Icon.rectTransform.sizeDelta = from.IconSize;
            Icon.sprite = from.NormalSprite;
            Toggle.spriteState = from.Toggle.spriteState;
            Toggle.transition = from.Toggle.transition;
        }

        private void Changed()
        {
            OnLookChanged?.Invoke();
        }
    }
}
