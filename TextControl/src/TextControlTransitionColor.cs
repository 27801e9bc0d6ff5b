using MeldeLor.UI;

namespace TextControl
{
    /// <summary>
    /// On a selectable (a button): colours the TextControls below it with the colour of its state, from its
    /// ColorBlock; NormalColor is the colour they take back when nothing happens.
    /// </summary>
    public class TextControlTransitionColor : SelectableColor
    {
        public UnityEngine.Color NormalColor => ColorBlock.NormalColor;

        protected override void Awake()
        {
            base.Awake();
            OnSelectableColorChanged.AddListener((color, staus) =>
            {
                foreach (var text in GetComponentsInChildren<TextControl>(true))
                    text.SetTextColor(color);
            });
        }
    }
}
