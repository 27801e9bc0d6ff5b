using RichText.Core.Other;

namespace RichText.Core.Solution.Native
{
    /// <summary>
    /// A font known by name whose engine font its loader gives on first use; FontManager.Add registers one.
    /// </summary>
    public class NativeFont
    {
        private readonly IFontLoader _loader;

        public NativeFont(string name, IFontLoader loader)
        {
            Name = name;
            _loader = loader;
        }

        public string Name { get; private set; }

        public UnityEngine.Font Fnt { get { return _loader.Fnt; } }
    }
}
