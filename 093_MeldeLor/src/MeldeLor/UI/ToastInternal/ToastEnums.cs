namespace MeldeLor.UI.ToastInternal
{
    /// <summary>
    /// Which edge of the toast sits on its anchored position.
    /// </summary>
    public enum Alignment
    {
        Bottom = 0,
        Mid = 1,
        Top = 2,
    }

    /// <summary>
    /// The direction an animation moves in.
    /// </summary>
    public enum Direction
    {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3,
    }

    /// <summary>
    /// The show/hide animation; the name picks the Anim class ("Anim" + name).
    /// </summary>
    public enum Type
    {
        None = 0,
        Fade = 1,
    }
}
