using MeldeLor.UI;

namespace TextControl
{
    /// <summary>
    /// A button's TextControlTransitionColor that also tells others the colour of each state change
    /// (OnTextColorChanged), so texts beside the button (a menu item's shortcut) can follow it.
    /// </summary>
    public class ButtonTextColor : TextControlTransitionColor
    {
        public ColorChangeEvent OnTextColorChanged => OnSelectableColorChanged;
    }
}
