namespace MeldeLor.UI
{
    /// <summary>
    /// The icon a message box shows beside its text (the icons of the Windows message box); None shows no icon.
    /// </summary>
    public enum MessageBoxIcon
    {
        None = 0,
        Information = 1,
        Question = 2,
        Warning = 3,
        Error = 4,
    }
}
