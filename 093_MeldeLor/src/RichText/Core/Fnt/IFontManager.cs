namespace RichText.Core.Fnt
{
    /// <summary>
    /// The fonts rich text can name in its font tags.
    /// </summary>
    public interface IFontManager
    {
        /// <summary>The names of the fonts known so far.</summary>
        string[] GetAllFont();
        /// <summary>The font of that name; an unknown name is loaded from the system's fonts and kept.</summary>
        UnityEngine.Font GetFont(string name);
    }
}
