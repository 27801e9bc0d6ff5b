namespace RichText.Core.Other
{
    /// <summary>
    /// Gives a font when it is first needed (111's EditorFontLoader fetches it from the designer's font manager).
    /// </summary>
    public interface IFontLoader
    {
        UnityEngine.Font Fnt { get; }
    }
}
