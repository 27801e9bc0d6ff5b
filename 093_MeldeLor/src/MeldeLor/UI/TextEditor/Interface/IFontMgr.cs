namespace MeldeLor.UI.TextEditor.Interface
{
    /// <summary>
    /// The fonts a formatting toolbar offers, by name.
    /// </summary>
    public interface IFontMgr
    {
        void AddFont(string fontName);
        void RemoveFont(string fontName);
    }
}
