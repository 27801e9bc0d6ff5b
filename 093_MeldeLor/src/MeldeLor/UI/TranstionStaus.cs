namespace MeldeLor.UI
{
    /// <summary>
    /// The visual state of a selectable element, as reported by the transition behaviours.
    /// </summary>
    public enum TranstionStaus
    {
        Normal = 0,
        HightLight = 1,
        Pressed = 2,
        Disabled = 3,
        Select = 4,
        // The callers name the same states in other spellings too.
        Highlight = HightLight,
        Highlighted = HightLight,
        Press = Pressed,
        Disable = Disabled,
    }
}
