using System.Collections.Generic;
using RichText.Core.Generator;
using RichText.Core.Metadata;

namespace RichText.Core.Tags
{
    /// <summary>
    /// Turns rich text into styled characters. The default style (outside any tag) is read with UpdateMeta and set with
    /// UpdateTagDefValue; Reset brings back the built-in defaults.
    /// </summary>
    public interface ITagParser
    {
        void Reset();
        void UpdateMeta(Meta meta);
        void UpdateTagDefValue(Meta meta);
        /// <summary>A character with the default style.</summary>
        Character DefaultCharacter { get; }
        /// <summary>Fills characters with the text's characters; without richText every character is literal.</summary>
        void Parse(string text, bool richText, List<Character> characters);
    }
}
