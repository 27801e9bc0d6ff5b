namespace EpubBase.Scripts
{
    /// <summary>
    /// Inteface for use after CSSParser completes parsing the CSS file.
    /// </summary>
    public interface ICSSParser
    {
        /// <summary>
        /// Get the ICSSStyle after parsing the CSS file.
        /// </summary>
        ICSSStyle Style { get; }
        /// <summary>
        /// Get the ICSSFont after parsing the CSS file.
        /// </summary>
        ICSSFont Font { get; }
    }
}
