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
    }
}
