using System.Collections.Generic;
using RichText.Core.Generator;
using RichText.Core.Tags;

namespace RichText.Core.Marker
{
    /// <summary>
    /// Edits an owner's rich text by character: indices count the characters shown (tags take none, a placeholder takes
    /// one), and every result is rich text again, with the tags each character needs.
    /// </summary>
    public interface ITagMarker
    {
        /// <summary>The owner's rich text; setting it sets the owner's.</summary>
        string Text { get; set; }
        /// <summary>The number of characters.</summary>
        int Length { get; }
        /// <summary>The characters of Text; setting them writes the text they make back to the owner.</summary>
        List<Character> Characters { get; set; }
        Character DefaultCharacter { get; }
        /// <summary>The rich text of length characters from startIndex.</summary>
        string Substring(int startIndex, int length);
        /// <summary>The rich text without count characters from startIndex.</summary>
        string Remove(int startIndex, int count);
        /// <summary>The rich text with value's characters inserted before the character at startIndex, styled like the one before.</summary>
        string Insert(int startIndex, string value);
        T GetMarker<T>() where T : IMarker, new();
    }
}
