/*
 * Turns a string into a list of styled Character values. Parse walks the text, and at each '<' the
 * shared SingleTagParser reads one tag. Apply then pushes or pops a value on that style's
 * StatusMachine, or adds a placeholder character, so the tag's own text yields no characters.
 * Every other character is stamped by Current with the state of all stacks. Default styles come in
 * from Meta through UpdateTagDefValue and go back out through UpdateMeta. Stacks are cleared
 * before and after each Parse, so open tags never carry over between calls.
 */
using System.Collections.Generic;
using System.Globalization;
using RichText.Core.Generator;
using RichText.Core.Metadata;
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
using UnityEngine;
using TagColor = RichText.Core.Tag.ColorUtility;

namespace RichText.Core.Tags
{
    /// <summary>
    /// The tag center: reads the tags below and gives every other character the style of the tags open around it. Each
    /// style keeps its own stack, so tags of different styles need not nest. An unknown or malformed tag is text.
    /// <code>
    /// &lt;b&gt; &lt;i&gt; &lt;u&gt; &lt;s&gt; &lt;sub&gt; &lt;sup&gt; &lt;pinyin&gt;       closed by &lt;/b&gt; ...
    /// &lt;font name=Arial&gt; &lt;size value=20&gt; &lt;a href=URL&gt;
    /// &lt;color value=FF0000&gt; &lt;bgcolor value=FFFF00&gt;   (RRGGBB or RRGGBBAA, '#' allowed)
    /// &lt;outline border=1 color=00FFFF&gt;
    /// &lt;placeholder data=0&gt;                             one virtual character, no closing tag
    /// </code>
    /// </summary>
    public class TagParser : ITagParser
    {
        /// <summary>
        /// These are the fallbacks used by Reset, and by UpdateTagDefValue when the meta gives an
        /// empty font name or a size of zero or less.
        /// </summary>
        private const string DefaultFont = "Arial";
        private const int DefaultSize = 14;

        private readonly StatusMachine<string> _font = new StatusMachine<string>(DefaultFont);
        private readonly StatusMachine<int> _size = new StatusMachine<int>(DefaultSize);
        private readonly StatusMachine<Color> _color = new StatusMachine<Color>(Color.black);
        private readonly StatusMachine<bool> _bold = new StatusMachine<bool>(false);
        private readonly StatusMachine<bool> _italic = new StatusMachine<bool>(false);
        private readonly StatusMachine<bool> _underline = new StatusMachine<bool>(false);
        private readonly StatusMachine<bool> _strike = new StatusMachine<bool>(false);
        private readonly StatusMachine<bool> _sub = new StatusMachine<bool>(false);
        private readonly StatusMachine<bool> _sup = new StatusMachine<bool>(false);
        private readonly StatusMachine<bool> _pinyin = new StatusMachine<bool>(false);
        private readonly StatusMachine<Color> _bgColor = new StatusMachine<Color>(Color.clear);
        private readonly StatusMachine<string> _hyperlink = new StatusMachine<string>(string.Empty);
        private readonly StatusMachine<Outline> _outline = new StatusMachine<Outline>(new Outline());
        /// <summary>
        /// Holds the tag read last. Apply and its helpers query it, so they only make sense right
        /// after a successful _single.Parse at the current position.
        /// </summary>
        private readonly SingleTagParser _single = new SingleTagParser();

        /// <summary>
        /// Built from the default values only, so open tags have no effect. The '\0' character and
        /// index -1 mark it as not coming from the text.
        /// </summary>
        public Character DefaultCharacter => Current('\0', -1, true);

        public void Reset()
        {
            // Only the five defaults that UpdateTagDefValue can change are restored here, because
            // the other default values are never reassigned.
            ClearStacks();
            _font.DefValue = DefaultFont;
            _size.DefValue = DefaultSize;
            _color.DefValue = Color.black;
            _bold.DefValue = false;
            _italic.DefValue = false;
        }

        public void UpdateMeta(Meta meta)
        {
            // Does the reverse of UpdateTagDefValue. After a meta with Size 0 has been taken in,
            // this writes 14 back.
            meta.Col = _color.DefValue;
            meta.FontName = _font.DefValue;
            meta.Size = _size.DefValue;
            meta.Bold = _bold.DefValue;
            meta.Italic = _italic.DefValue;
        }

        public void UpdateTagDefValue(Meta meta)
        {
            _color.DefValue = meta.Col;
            // An empty font name falls back to Arial, and a size of 0 or less falls back to 14.
            // Colour, bold and italic are taken as given.
            _font.DefValue = string.IsNullOrEmpty(meta.FontName) ? DefaultFont : meta.FontName;
            _size.DefValue = meta.Size > 0 ? meta.Size : DefaultSize;
            _bold.DefValue = meta.Bold;
            _italic.DefValue = meta.Italic;
        }

        public void Parse(string text, bool richText, List<Character> characters)
        {
            // Clearing before the empty check means a null or empty text leaves an empty list, not
            // the previous result.
            characters.Clear();
            ClearStacks();
            if (string.IsNullOrEmpty(text)) return;
            var i = 0;
            while (i < text.Length)
            {
                // A '<' that is not a tag, or a tag Apply rejects, falls through and is added as
                // an ordinary character, so "a < b" stays text. The checks short-circuit in order,
                // so Apply only runs when _single holds the tag at this position.
                if (richText && text[i] == '<' && _single.Parse(text, i) && Apply(characters))
                {
                    // The whole tag is skipped, but Idx still records each character's position in
                    // the source. In "a<b>c</b>", 'a' has Idx 0 and is plain, and 'c' has Idx 4
                    // and is bold.
                    i += _single.Length;
                    continue;
                }
                characters.Add(Current(text[i], i, false));
                i++;
            }
            // Drops tags that are still open at the end, such as an unclosed <b>, so no stack
            // outlives the call.
            ClearStacks();
        }

        /// <summary>Applies the tag just read; false when it is no tag of ours (then it is shown as text).</summary>
        private bool Apply(List<Character> characters)
        {
            // Flag tags come first, and both their opening and closing forms are handled here. A
            // closing form is accepted even when that flag has nothing open.
            if (Flag(BoldMarker.TagName, _bold) || Flag(ItalicMarker.TagName, _italic) || Flag(UnderlineMarker.TagName, _underline) ||
                Flag(StrikeMarker.TagName, _strike) || Flag(SubMarker.TagName, _sub) || Flag(SupMarker.TagName, _sup) ||
                Flag(PinyinMarker.TagName, _pinyin))
                return true;
            // The closing forms of value tags carry no attributes, so they are matched before the
            // openings that need them.
            if (Close(FontMarker.TagName, _font) || Close(FontSizeMarker.TagName, _size) || Close(FontColorMarker.TagName, _color) ||
                Close(BgColorMarker.TagName, _bgColor) || Close(HyperlinkMarker.TagName, _hyperlink) || Close(OutlineMarker.TagName, _outline))
                return true;

            // A value tag that lacks its required attribute falls through to the final false and
            // is shown as text.
            if (_single.IsTag(FontMarker.TagName) && _single.HasAttribute("name"))
                return Push(_font, _single.GetAttributeValue("name"));
            if (_single.IsTag(FontSizeMarker.TagName) && _single.HasAttribute("value"))
            {
                int size;
                // Only a positive integer in invariant form is accepted. "20" pushes 20, while
                // "0", "-3" or "20.5" turn the whole tag into text.
                return int.TryParse(_single.GetAttributeValue("value"), NumberStyles.Integer, CultureInfo.InvariantCulture, out size) &&
                       size > 0 && Push(_size, size);
            }
            Color color;
            if (_single.IsTag(FontColorMarker.TagName))
                return TryColor("value", out color) && Push(_color, color);
            if (_single.IsTag(BgColorMarker.TagName))
                return TryColor("value", out color) && Push(_bgColor, color);
            if (_single.IsTag(HyperlinkMarker.TagName) && _single.HasAttribute("href"))
                return Push(_hyperlink, _single.GetAttributeValue("href"));
            if (_single.IsTag(OutlineMarker.TagName))
            {
                // Missing attributes leave a border of 1 and black. A border or colour that is
                // present but unreadable, such as border=abc, rejects the whole tag.
                var outline = new Outline {Border = 1, Color = Color.black};
                if (_single.HasAttribute("border") &&
                    !float.TryParse(_single.GetAttributeValue("border"), NumberStyles.Float, CultureInfo.InvariantCulture, out outline.Border))
                    return false;
                if (_single.HasAttribute("color") && !TryColor("color", out outline.Color))
                    return false;
                return Push(_outline, outline);
            }
            if (_single.IsTag(PlaceholderMarker.TagName) && _single.HasAttribute("data"))
            {
                // The placeholder becomes one extra character with '\0' and Idx -1, carrying the
                // style of the open tags plus its data string. Nothing is pushed, so it needs no
                // closing tag.
                var c = Current('\0', -1, false);
                c.Placeholder = new Placeholder {Valid = true, Data = _single.GetAttributeValue("data")};
                characters.Add(c);
                return true;
            }
            return false;
        }

        private bool Flag(string tag, StatusMachine<bool> machine)
        {
            // The opening form pushes true, and the closing form pops back to the state before it.
            // So in <b><b>x</b>y</b>, y is still bold.
            if (_single.IsTag(tag)) return Push(machine, true);
            if (!_single.IsTag("/" + tag)) return false;
            machine.Pop();
            return true;
        }

        private bool Close<T>(string tag, StatusMachine<T> machine)
        {
            // Matches only the closing form, because the opening forms need attributes and are
            // handled in Apply.
            if (!_single.IsTag("/" + tag)) return false;
            machine.Pop();
            return true;
        }

        private static bool Push<T>(StatusMachine<T> machine, T value)
        {
            // Always returns true, so it can end a && chain whose earlier checks decide whether
            // the tag is accepted.
            machine.Push(value);
            return true;
        }

        /// <summary>RRGGBB or RRGGBBAA, with or without a leading '#'.</summary>
        private bool TryColor(string attribute, out Color color)
        {
            // The out value is set before any return, and callers only use it when the result is
            // true.
            color = Color.clear;
            if (!_single.HasAttribute(attribute)) return false;
            var value = _single.GetAttributeValue(attribute);
            // "#FF0000" gives offset 1 and digits 6, so ParseColor24 reads from index 1.
            // "FF000080" gives digits 8 and goes to ParseColor32. Seven digits, or a failed digit
            // check, return false.
            var offset = value.StartsWith("#") ? 1 : 0;
            var digits = value.Length - offset;
            if (digits == 8 && TagColor.HasRgba(value, offset)) color = TagColor.ParseColor32(value, offset);
            else if (digits == 6 && TagColor.HasRgb(value, offset)) color = TagColor.ParseColor24(value, offset);
            else return false;
            return true;
        }

        private Character Current(char ch, int idx, bool defaults)
        {
            // When defaults is true (DefaultCharacter), each field takes DefValue. Otherwise it
            // takes Value, which is the state left by the open tags.
            return new Character
            {
                Ch = ch,
                Idx = idx,
                FontName = defaults ? _font.DefValue : _font.Value,
                Size = defaults ? _size.DefValue : _size.Value,
                Color = defaults ? _color.DefValue : _color.Value,
                Bold = defaults ? _bold.DefValue : _bold.Value,
                Italic = defaults ? _italic.DefValue : _italic.Value,
                Underline = defaults ? _underline.DefValue : _underline.Value,
                Strike = defaults ? _strike.DefValue : _strike.Value,
                Sub = defaults ? _sub.DefValue : _sub.Value,
                Sup = defaults ? _sup.DefValue : _sup.Value,
                Pinyin = defaults ? _pinyin.DefValue : _pinyin.Value,
                BgColor = defaults ? _bgColor.DefValue : _bgColor.Value,
                Hyperlink = defaults ? _hyperlink.DefValue : _hyperlink.Value,
                Outline = defaults ? _outline.DefValue : _outline.Value
            };
        }

        private void ClearStacks()
        {
            // All thirteen style stacks are emptied. Each new style needs a Clear call added here.
            _font.Clear(); _size.Clear(); _color.Clear(); _bold.Clear(); _italic.Clear(); _underline.Clear(); _strike.Clear();
            _sub.Clear(); _sup.Clear(); _pinyin.Clear(); _bgColor.Clear(); _hyperlink.Clear(); _outline.Clear();
        }
    }
}
