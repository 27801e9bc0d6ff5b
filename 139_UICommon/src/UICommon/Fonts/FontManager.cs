/*
 * Resolves font aliases to Unity Font objects and caches each result by alias. The reader parses
 * the XML configuration once, in the constructor, and its descriptions feed both alias lists.
 * GetFont checks the cache first. On a miss it tries the alias's Resources asset, then falls back
 * to an OS dynamic font at size 14, and stores whatever it got. A cached null counts as a miss, so
 * a failed lookup is retried on the next call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using UnityEngine;

namespace UICommon.Fonts
{
    /// <summary>
    /// The designer's fonts by alias, as Resources/font/FontConfiguration.xml lists them. A font is loaded once: from
    /// its Resources asset when it names one, else the system font of that name (so any alias gives a font).
    /// </summary>
    [Register(Singleton = true)]
    internal class FontManager : IFontManager
    {
        /// <summary>
        /// Filled once, in the constructor. Every alias list and asset lookup reads its
        /// Descriptions.
        /// </summary>
        private readonly IFontConfigurationReader _reader;
        /// <summary>
        /// Keyed by the alias exactly as passed, after an empty alias becomes "Arial". Lookups here
        /// are case-sensitive, like the reader's name match.
        /// </summary>
        private readonly Dictionary<string, Font> _fonts = new Dictionary<string, Font>();

        public FontManager()
        {
            _reader = new FontConfigurationReader();
            // Read must run before any lookup. Otherwise Descriptions is empty and every alias
            // ends up as an OS font.
            _reader.Read();
        }

        public List<string> GetFontAliasList()
        {
            return _reader.Descriptions.Select(d => d.Name).ToList();
        }

        public List<string> GetExternFontAliasList()
        {
            // Read stores "" for a missing AssetBundle attribute, so only entries that actually
            // declare a bundle are listed.
            return _reader.Descriptions.Where(d => !string.IsNullOrEmpty(d.AssetBundle)).Select(d => d.Name).ToList();
        }

        public Font GetFont(string fontAlisa)
        {
            // Null or empty aliases all share the single "Arial" cache entry.
            if (string.IsNullOrEmpty(fontAlisa)) fontAlisa = "Arial";
            Font font;
            // The null check means an entry whose font came back null is resolved again rather
            // than returned.
            if (_fonts.TryGetValue(fontAlisa, out font) && font != null) return font;
            var description = _reader.GetFontDescription(fontAlisa);
            if (description != null && !string.IsNullOrEmpty(description.Asset))
                font = Resources.Load<Font>(description.Asset);
            // Reached when there is no description, its Asset is empty, or Resources.Load found
            // nothing. For example, an alias "Arial" with no Asset attribute yields the OS font
            // named "Arial" at size 14.
            if (font == null) font = Font.CreateDynamicFontFromOSFont(fontAlisa, 14);
            _fonts[fontAlisa] = font;
            return font;
        }
    }

    /// <summary>Reads the font descriptions from Resources/font/FontConfiguration.xml (Font elements: Name, Asset, AssetBundle).</summary>
    internal class FontConfigurationReader : IFontConfigurationReader
    {
        /// <summary>
        /// Resources.Load path, relative to a Resources folder and without the file extension.
        /// </summary>
        public const string ConfigurationPath = "font/FontConfiguration";

        public List<IFontDescription> Descriptions { get; } = new List<IFontDescription>();

        public void Read()
        {
            // Clearing first makes Read repeatable without duplicating entries.
            Descriptions.Clear();
            var asset = Resources.Load<TextAsset>(ConfigurationPath);
            // A missing configuration asset leaves the list empty rather than throwing.
            if (asset == null) return;
            // Only direct Font children of the root are read. Casting a missing XAttribute to
            // string gives null, which ?? turns into "".
            foreach (var element in XDocument.Parse(asset.text).Root.Elements("Font"))
            {
                Descriptions.Add(new FontDescription
                {
                    Name = (string)element.Attribute("Name") ?? "",
                    Asset = (string)element.Attribute("Asset") ?? "",
                    AssetBundle = (string)element.Attribute("AssetBundle") ?? "",
                });
            }
        }

        public IFontDescription GetFontDescription(string alias)
        {
            // Ordinal, case-sensitive match. With duplicate names the first wins, and null means
            // no entry exists.
            return Descriptions.FirstOrDefault(d => d.Name == alias);
        }

        public void RemoveDirtyCache(string alias)
        {
            // Drops every description with that name. FontManager's cache is not touched, so a
            // font already loaded for the alias is still returned.
            Descriptions.RemoveAll(d => d.Name == alias);
        }
    }

    internal class FontDescription : IFontDescription
    {
        public string Name { get; set; }
        public string Asset { get; set; }
        public string AssetBundle { get; set; }
    }
}
