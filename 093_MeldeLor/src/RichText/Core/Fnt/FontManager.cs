using System.Collections.Generic;
using System.Linq;

namespace RichText.Core.Fnt
{
    /// <summary>
    /// Fonts by name. A name not added before is created as a dynamic font from the system's fonts, as Unity's built-in
    /// Arial is.
    /// </summary>
    public class FontManager : IFontManager
    {
        private const int DynamicFontSize = 16;
        private readonly Dictionary<string, UnityEngine.Font> _fonts = new Dictionary<string, UnityEngine.Font>();

        public string[] GetAllFont()
        {
            return _fonts.Keys.ToArray();
        }

        public UnityEngine.Font GetFont(string name)
        {
            if (string.IsNullOrEmpty(name)) name = "Arial";
            UnityEngine.Font font;
            if (!_fonts.TryGetValue(name, out font) || font == null)
                _fonts[name] = font = UnityEngine.Font.CreateDynamicFontFromOSFont(name, DynamicFontSize);
            return font;
        }
    }
}
