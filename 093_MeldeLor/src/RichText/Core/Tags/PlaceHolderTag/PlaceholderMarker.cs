using System;
using RichText.Core.Generator;

namespace RichText.Core.Tags.PlaceHolderTag
{
    /// <summary>
    /// Virtual characters: &lt;placeholder data=X&gt; stands for one inline object (no closing tag). Its size comes from the
    /// text's IVirtualCharsNotify.
    /// </summary>
    public class PlaceholderMarker : Marker
    {
        public const string TagName = "placeholder";

        public override string GetTag(ref Character preC, ref Character c, ref Character defC)
        {
            return c.Placeholder.Valid ? "<" + TagName + " data=" + c.Placeholder.Data + ">" : string.Empty;
        }

        public override string GetUnTag(ref Character preC, ref Character c, ref Character defC)
        {
            return string.Empty;
        }

        /// <summary>Inserts a virtual character before the character at index (index = count appends), styled like its neighbour.</summary>
        public void AddPlaceholder(int index, string charData)
        {
            var characters = TagMarker.Characters;
            if (index < 0 || index > characters.Count)
                throw new ArgumentOutOfRangeException(nameof(index), $"index:{index}, charCount:{characters.Count}");
            var c = characters.Count == 0 ? TagMarker.DefaultCharacter : characters[Math.Max(0, index - 1)];
            c.Ch = '\0';
            c.Idx = -1;
            c.Placeholder = new Placeholder {Valid = true, Data = charData};
            characters.Insert(index, c);
            TagMarker.Characters = characters;
        }
    }
}
