/*
 * Converts between a rich-text string held by the owner and a list of Character values. Characters
 * parses the owner's text on demand and caches the result until the text changes. Setting
 * Characters builds a string and writes it back to the owner. Substring, Remove and Insert work on
 * a copy of the list and return built text without changing the owner. Build asks each marker for
 * tags, closing ones in reverse marker order and opening ones in forward order, so the tags nest.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RichText.Core.Generator;
using RichText.Core.Tags;
using RichText.Core.Tags.BgColorTag;
using RichText.Core.Tags.BoldTag;
using RichText.Core.Tags.FontColorTag;
using RichText.Core.Tags.FontNameTag;
using RichText.Core.Tags.FontSizeTag;
using RichText.Core.Tags.HyperlinkTag;
using RichText.Core.Tags.ItalicTag;
using RichText.Core.Tags.OutlineTag;
using RichText.Core.Tags.PinyinTag;
using RichText.Core.Tags.PlaceHolderTag;
using RichText.Core.Tags.StrikeTag;
using RichText.Core.Tags.SubTag;
using RichText.Core.Tags.SupTag;
using RichText.Core.Tags.UnderlineTag;

namespace RichText.Core.Marker
{
    /// <summary>
    /// Parses the owner's text with the tag parser into characters (again only when the text changed) and writes
    /// characters back as rich text through every marker it holds: before each character the closing tags of the styles
    /// that end, then the opening tags of the styles that start.
    /// </summary>
    public class TagMarker : ITagMarker
    {
        private readonly ITagParser _tagParser;
        private readonly ITagMarkerble _owner;
        private readonly List<IMarker> _markers = new List<IMarker>();
        /// <summary>
        /// Reused list that Parse fills in place; it is replaced only by the Characters setter.
        /// </summary>
        private List<Character> _characters = new List<Character>();
        /// <summary>
        /// The text that _characters was parsed from; null forces a new parse.
        /// </summary>
        private string _parsedText;
        /// <summary>
        /// Shared by every Build call, so Build is not reentrant.
        /// </summary>
        private readonly StringBuilder _sb = new StringBuilder();

        public TagMarker(ITagParser tagParser, ITagMarkerble owner)
        {
            _tagParser = tagParser;
            _owner = owner;
            // The placeholder marker comes last, so a virtual character's tag follows the style tags before it.
            GetMarker<FontMarker>();
            // The call order fixes the order of _markers. Opening tags follow it and closing tags
            // reverse it, so, for example, a font tag opens before bold and closes after it.
            GetMarker<FontSizeMarker>();
            GetMarker<FontColorMarker>();
            GetMarker<BgColorMarker>();
            GetMarker<BoldMarker>();
            GetMarker<ItalicMarker>();
            GetMarker<UnderlineMarker>();
            GetMarker<StrikeMarker>();
            GetMarker<SubMarker>();
            GetMarker<SupMarker>();
            GetMarker<HyperlinkMarker>();
            GetMarker<OutlineMarker>();
            GetMarker<PinyinMarker>();
            GetMarker<PlaceholderMarker>();
        }

        public string Text
        {
            get => _owner.Text ?? string.Empty;
            set => _owner.Text = value;
        }

        public int Length => Characters.Count;

        public Character DefaultCharacter => _tagParser.DefaultCharacter;

        public List<Character> Characters
        {
            get
            {
                var text = Text;
                // The reference check is a fast path before the string compare. A null _parsedText
                // never matches, so the text is parsed again.
                if (!ReferenceEquals(text, _parsedText) && text != _parsedText)
                {
                    _tagParser.Parse(text, true, _characters);
                    _parsedText = text;
                }
                return _characters;
            }
            set
            {
                // A null list becomes an empty one. The list is kept by reference and serves as
                // the cache for the text built from it.
                _characters = value ?? new List<Character>();
                _parsedText = Build(_characters, 0, _characters.Count);
                Text = _parsedText;
                // The owner may change the text it is given (validation, limits): parse that next time.
                if (Text != _parsedText) _parsedText = null;
            }
        }

        public string Substring(int startIndex, int length)
        {
            var characters = Characters;
            Verify(startIndex, length, characters.Count);
            return Build(characters, startIndex, startIndex + length);
        }

        public string Remove(int startIndex, int count)
        {
            var characters = Characters;
            Verify(startIndex, count, characters.Count);
            // A copy, so the cached characters and the owner's text stay unchanged; only the
            // returned string reflects the removal.
            var rest = new List<Character>(characters);
            rest.RemoveRange(startIndex, count);
            return Build(rest, 0, rest.Count);
        }

        public string Insert(int startIndex, string value)
        {
            var characters = Characters;
            // A count of 0 allows startIndex anywhere from 0 to Count, so text can be appended at
            // the end.
            Verify(startIndex, 0, characters.Count);
            var result = new List<Character>(characters);
            // New characters take the style of the character before the insertion point, or of the
            // first character at index 0, or the default when the list is empty. For "ab",
            // inserting at 2 copies b's style and inserting at 0 copies a's.
            var style = characters.Count == 0 ? DefaultCharacter : characters[Math.Max(0, startIndex - 1)];
            // The placeholder is cleared so the inserted characters are written as plain text, and
            // Idx is set to -1.
            style.Placeholder = new Placeholder();
            style.Idx = -1;
            for (var i = 0; i < (value ?? string.Empty).Length; i++)
            {
                style.Ch = value[i];
                result.Insert(startIndex + i, style);
            }
            return Build(result, 0, result.Count);
        }

        public T GetMarker<T>() where T : IMarker, new()
        {
            for (var i = 0; i < _markers.Count; i++)
                if (_markers[i] is T) return (T) _markers[i];
            // One marker per type. The new marker gets this TagMarker as its back reference and
            // joins the end of the order.
            var marker = new T {TagMarker = this};
            _markers.Add(marker);
            return marker;
        }

        private static void Verify(int startIndex, int count, int charCount)
        {
            // With 3 characters, startIndex 2 and count 2 reach 4, which is past 3, so the call
            // throws.
            if (startIndex < 0 || count < 0 || startIndex + count > charCount)
                throw new ArgumentOutOfRangeException($"startIndex:{startIndex}, count:{count}, charCount:{charCount}");
        }

        /// <summary>The rich text of characters[start, end).</summary>
        private string Build(List<Character> characters, int start, int end)
        {
            _sb.Length = 0;
            var def = DefaultCharacter;
            // pre starts as the default character, so the first character's tags are only its
            // differences from the default.
            var pre = def;
            for (var i = start; i < end; i++)
            {
                var c = characters[i];
                for (var m = _markers.Count - 1; m >= 0; m--) _sb.Append(_markers[m].GetUnTag(ref pre, ref c, ref def));
                for (var m = 0; m < _markers.Count; m++) _sb.Append(_markers[m].GetTag(ref pre, ref c, ref def));
                // A placeholder character's Ch is not written; only its markers' tags appear for
                // it.
                if (!c.Placeholder.Valid) _sb.Append(c.Ch);
                pre = c;
            }
            // Finally, every style still open is closed by comparing the last character with the
            // default, which stands in as the next character.
            for (var m = _markers.Count - 1; m >= 0; m--) _sb.Append(_markers[m].GetUnTag(ref pre, ref def, ref def));
            return _sb.ToString();
        }
    }
}
