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
            return _fonts.Keys.Union(_natives.Keys).ToArray();
        }

        private readonly Dictionary<string, Solution.Native.NativeFont> _natives = new Dictionary<string, Solution.Native.NativeFont>();

        /// <summary>Names a font whose loader gives it when a text first needs it (111's designer fonts).</summary>
        public void Add(string name, Solution.Native.NativeFont font)
        {
            _natives[name] = font;
            _fonts.Remove(name);
        }

        public void Clear()
        {
            _natives.Clear();
            _fonts.Clear();
        }

        public UnityEngine.Font GetFont(string name)
        {
            if (string.IsNullOrEmpty(name)) name = "Arial";
            UnityEngine.Font font;
            Solution.Native.NativeFont native;
            if (!_fonts.TryGetValue(name, out font) && _natives.TryGetValue(name, out native) && native.Fnt != null)
                _fonts[name] = native.Fnt;
            if (!_fonts.TryGetValue(name, out font) || font == null)
                _fonts[name] = font = UnityEngine.Font.CreateDynamicFontFromOSFont(name, DynamicFontSize);
            return font;
        }
    }
}
