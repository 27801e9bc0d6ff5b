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
        /// <summary>Names a font whose loader gives it when a text first needs it.</summary>
        void Add(string name, Solution.Native.NativeFont font);
        /// <summary>Forgets every font.</summary>
        void Clear();
    }
}
