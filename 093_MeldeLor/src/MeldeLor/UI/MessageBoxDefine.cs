namespace MeldeLor.UI
{
    /// <summary>
    /// A button a message box can show: its caption and the value it stands for.
    /// </summary>
    public interface IMessageBoxButton
    {
        string GetText();

        MessageBoxValue OnClick();
    }

    /// <summary>
    /// What a pressed message box button means (the values of the Windows message box).
    /// </summary>
    public enum MessageBoxValue
    {
        IDOK = 1,
        IDCANCEL = 2,
        IDABORT = 3,
        IDRETRY = 4,
        IDIGNORE = 5,
        IDYES = 6,
        IDNO = 7,
    }

    /// <summary>
    /// The button sets of a message box (named as in the Windows message box).
    /// </summary>
    public enum MessageBoxDefaultType
    {
        MB_OK = 0,
        MB_OKCANCEL = 1,
        MB_ABORTRETRYIGNORE = 2,
        MB_YESNOCANCEL = 3,
        MB_YESNO = 4,
        MB_RETRYCANCEL = 5,
    }
}
