/*
 * Builds rich-text widgets, input fields and an editor toolbar under a fresh canvas, then checks
 * what they do. The checks cover the plain text, the drawn vertex counts, character styles, caret
 * positions, tag parsing, tag rewriting by markers, input validators, line breaking and the calls
 * the toolbar sends. UI checks set text or simulate input, then let the player loop run frames
 * before reading results. The tag parser from NativeFactory is shared by every check that asks for
 * it, so Dispose resets it after each one and the marker check resets it again before starting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MeldeLor.UI.TextEditor;
using MeldeLor.UI.TextEditor.Interface;
using RichText.Core;
using RichText.Core.Generator;
using RichText.Core.Marker;
using RichText.Core.Solution.Native;
using RichText.Core.Tags;
using RichText.Core.Tags.BoldTag;
using RichText.Core.Tags.FontColorTag;
using RichText.InputField;
using RichText.InputField.Validation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.MeldeLor
{
    public class RichTextTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each fact, so each fact gets its own canvas;
        /// Dispose destroys it.
        /// </summary>
        private readonly GameObject _canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));

        public void Dispose()
        {
            Object.DestroyImmediate(_canvas);
            // The populator and the markers use this static parser, so resetting it here keeps one
            // fact's leftover state out of the next.
            NativeFactory.GetTagParser().Reset();
        }

        /// <summary>
        /// Creates a sized RectTransform child and puts the RichText component on it; the caller
        /// owns the returned component.
        /// </summary>
        private RichText.Core.RichText AddRichText(Transform parent, Vector2 size)
        {
            var go = new GameObject("RichText", typeof(RectTransform));
            var rt = go.GetComponent<RectTransform>();
            // Passing false keeps the new object's local values, so the sizeDelta below is
            // measured in the parent's space.
            rt.SetParent(parent, false);
            rt.sizeDelta = size;
            return go.AddComponent<RichText.Core.RichText>();
        }

        /// <summary>
        /// Builds an input field under the canvas with a 280 by 30 RichText child as its text
        /// component; the initial text is assigned only after that component is attached.
        /// </summary>
        private RichInputField AddInputField(string text)
        {
            var go = new GameObject("Input", typeof(RectTransform));
            go.transform.SetParent(_canvas.transform, false);
            go.AddComponent<Image>();
            var field = go.AddComponent<RichInputField>();
            field.TextComponent = AddRichText(go.transform, new Vector2(280, 30));
            field.Text = text;
            return field;
        }

        /// <summary>
        /// One frame is run after selecting, so the field has taken the selection before any keys
        /// or text are simulated.
        /// </summary>
        private static void Select(GameObject go)
        {
            EventSystem.EnsureCurrent().SetSelectedGameObject(go);
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>
        /// A '\b' in the text acts as backspace, as the password and bold facts show, and one frame
        /// lets the field handle the input.
        /// </summary>
        private static void Type(string text)
        {
            Input.SimulateText(text);
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>
        /// The marker reads its tagged string from this holder and writes it back there, which is
        /// how the marker fact sees each change.
        /// </summary>
        private class Owner : ITagMarkerble
        {
            public string Text { get; set; }
        }

        /// <summary>
        /// Only the width and the break mode change between calls; the widths 40 and 42 are narrow
        /// enough to force the breaks the layout fact checks.
        /// </summary>
        private static TextPopulatorSettings Settings(float width, TpcMode mode)
        {
            return new TextPopulatorSettings
            {
                TpcMode = mode, GenerationExtents = new Vector2(width, 100), Pivot = new Vector2(0, 1), TextAnchor = TextAnchor.UpperLeft,
                HorizontalOverflow = HorizontalWrapMode.Wrap, ScaleFactor = 1, Size = 14, LineSpacing = 1, SupportRichText = true
            };
        }

        /// <summary>
        /// Turns parsed characters into a string that can be compared directly, showing a
        /// placeholder as '#'; for example a placeholder tag with data 7 shows as one '#'.
        /// </summary>
        private static string Plain(List<Character> characters)
        {
            return new string(characters.Select(c => c.Placeholder.Valid ? '#' : c.Ch).ToArray());
        }

        [Fact]
        public void RichTextShowsItsTaggedTextOnTheCanvasWithBoldAndLinkedCharacters()
        {
            var text = AddRichText(_canvas.transform, new Vector2(400, 100));
            text.Text = "<b>Hi</b> <a href=http://x.org>go</a>";
            // Two frames pass before the meshes and populator are read.
            PlayerLoopRunner.RunFrames(2);

            Assert.Equal("Hi go", text.PlainText);
            // Four glyphs (the space has none) and the link's underline under two characters, four vertices a quad.
            var drawn = text.GetComponentsInChildren<CanvasRenderer>().Where(r => r.GetMesh() != null).Sum(r => r.GetMesh().vertexCount);
            Assert.Equal(6 * 4, drawn);
            var populator = text.CachedTextPopulator;
            // Index 0 is 'H', inside the bold tag.
            Assert.True(populator.GetCharacter(0).Bold);
            // In "Hi go" index 3 is 'g' and index 4 is 'o', so index 4 lies inside the link.
            Assert.Equal("http://x.org", populator.GetCharacter(4).Hyperlink);
            // A point at the centre of the 'o' maps to caret 4, the position just before it.
            Assert.Equal(4, populator.GetCaretPosition(populator.GetCharacter(4).RectExtents.center));
        }

        [Fact]
        public void PinyinTagDrawsEachCharactersReadingAboveIt()
        {
            var text = AddRichText(_canvas.transform, new Vector2(400, 100));
            text.Text = "<pinyin>蜜蜂</pinyin>";
            PlayerLoopRunner.RunFrames(2);

            Assert.Equal("蜜蜂", text.PlainText);
            // Two glyphs and the letters of mi and feng above them, four vertices a quad.
            var drawn = text.GetComponentsInChildren<CanvasRenderer>().Where(r => r.GetMesh() != null).Sum(r => r.GetMesh().vertexCount);
            Assert.Equal((2 + 2 + 4) * 4, drawn);

            // A simplified character takes its reading of today, not an old one (开 jian): 开学 kai xue.
            text.Text = "<pinyin>开学</pinyin>";
            PlayerLoopRunner.RunFrames(2);
            drawn = text.GetComponentsInChildren<CanvasRenderer>().Where(r => r.GetMesh() != null).Sum(r => r.GetMesh().vertexCount);
            Assert.Equal((2 + 3 + 3) * 4, drawn);
        }

        [Fact]
        public void InputFieldTypedIntoKeepsTheValidCharactersAndReportsThemAtTheEnd()
        {
            var field = AddInputField("");
            // With IntegerNumber, typing "1a-2" keeps '1', drops 'a', drops '-' because the caret
            // is no longer at the start, and keeps '2'.
            field.contentType = RichInputField.ContentType.IntegerNumber;
            var ended = new List<string>();
            field.OnEndEdit.AddListener(ended.Add);

            Select(field.gameObject);
            Type("1a-2");
            // Clearing the selection ends the edit, so OnEndEdit fires exactly once, with "12".
            EventSystem.current.SetSelectedGameObject(null);

            Assert.Equal(new[] {"12"}, ended);
            Assert.Equal("12", field.TextComponent.PlainText);
        }

        [Fact]
        public void TypingAtTheEndOfBoldTextExtendsTheBoldAndBackspaceTakesOneCharacter()
        {
            var field = AddInputField("<b>ab</b>c");
            Select(field.gameObject);
            // End puts the caret after 'c' at 3 and LeftArrow moves it to 2, the end of the bold
            // run, so the typed 'x' joins that run.
            Input.SimulateKeyPress(KeyCode.End);
            PlayerLoopRunner.RunFrames(1);
            Input.SimulateKeyPress(KeyCode.LeftArrow);
            PlayerLoopRunner.RunFrames(1);
            Type("x");
            Assert.Equal("<b>abx</b>c", field.Text);
            Assert.Equal(3, field.CaretPosition);

            // The two backspaces take 'x' and then 'b', one character each, and leave the tags in
            // place.
            Type("\b\b");
            Assert.Equal("<b>a</b>c", field.Text);
            Assert.Equal(1, field.CaretPosition);
        }

        [Fact]
        public void PasswordFieldEditsItsTextWhileTheLabelShowsAsterisks()
        {
            var field = AddInputField("");
            field.contentType = RichInputField.ContentType.Password;
            Select(field.gameObject);
            // Typing "abc" and one backspace leaves "ab", and the label shows one asterisk per
            // character.
            Type("abc\b");

            Assert.Equal("ab", field.Text);
            Assert.Equal("**", field.TextComponent.Text);

            // The editor's OnValidate on a field of a derived class runs once and keeps the content type.
            var derived = field.gameObject.AddComponent<DerivedField>();
            derived.contentType = RichInputField.ContentType.Password;
            // The method is looked up on the base type because it is non-public there, then
            // invoked on the derived instance.
            typeof(RichInputField).GetMethod("OnValidate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(derived, null);
            Assert.Equal(RichInputField.ContentType.Password, derived.contentType);
        }

        private class DerivedField : RichInputField { }

        [Fact]
        public void TagParserKeepsAStackPerStyleAndShowsUnknownOrMalformedTagsAsText()
        {
            var parser = new TagParser();
            var chars = new List<Character>();
            // This input covers bold and italic closed out of order, the unknown tag x, a colour
            // with alpha 80 hex, a size of 0, a placeholder and an unclosed "<b" at the end.
            parser.Parse("<b>a<i>b</b>c</i><x>d<color value=#FF000080>e</color><size value=0>f<placeholder data=7><b", true, chars);

            // The unknown tag, the size tag and the unclosed "<b" come out as literal text, and
            // the placeholder becomes one character.
            Assert.Equal("abc<x>de<size value=0>f#<b", Plain(chars));
            Assert.True(chars[0].Bold && !chars[0].Italic);
            Assert.True(chars[1].Bold && chars[1].Italic);
            Assert.True(!chars[2].Bold && chars[2].Italic);
            // Index 3 is the '<' of "<x>", after the italic tag has closed.
            Assert.False(chars[3].Italic);
            var e = chars.First(c => c.Ch == 'e');
            Assert.Equal(1f, e.Color.r, 3);
            // Alpha 80 hex is 128/255, about 0.50.
            Assert.Equal(0.5f, e.Color.a, 2);
            // The final character comes after the colour tag is closed, so it has the default
            // black.
            Assert.Equal(Color.black, chars.Last().Color);
            var placeholder = chars.Single(c => c.Placeholder.Valid);
            Assert.Equal("7", placeholder.Placeholder.Data);
            Assert.Equal(-1, placeholder.Idx);
            // Idx is the index in the source string: the 'b' after "<b>a<i>" sits at position 7,
            // while the placeholder has no source index and gets -1.
            Assert.Equal(7, chars[1].Idx);

            // With the flag false, tags are kept as text; the output shows only the second string,
            // so the list is refilled rather than appended to.
            parser.Parse("<b>a</b>", false, chars);
            Assert.Equal("<b>a</b>", Plain(chars));
        }

        [Fact]
        public void SingleTagParserEndsAtTheFirstBracketAndSplitsAttributesAtTheFirstEquals()
        {
            var parser = new SingleTagParser();
            // Parsing starts at index 1; the tag runs to the first '>', 23 characters from '<' to
            // '>'.
            Assert.True(parser.Parse("x<a href=p=q  target k=>y", 1));
            Assert.Equal(23, parser.Length);
            Assert.True(parser.IsTag("a"));
            Assert.False(parser.IsTag("A"));
            // Only the first '=' splits, so "href=p=q" gives the value "p=q"; a name with no '='
            // such as target is not an attribute, and "k=" gives an empty value.
            Assert.Equal("p=q", parser.GetAttributeValue("href"));
            Assert.False(parser.HasAttribute("target"));
            Assert.Equal("", parser.GetAttributeValue("k"));
            // Asking for an attribute that is absent throws instead of returning null.
            Assert.Throws<KeyNotFoundException>(() => parser.GetAttributeValue("src"));
            // Without a closing '>' the parse fails.
            Assert.False(parser.Parse("<a href", 0));
        }

        [Fact]
        public void MarkerWritesStyledRangesBackAsTagsAndEditsByCharacter()
        {
            NativeFactory.GetTagParser().Reset();
            var owner = new Owner {Text = "abcd"};
            var marker = new NativeFactory().CreateTagMarker(NativeFactory.GetTagParser(), owner);

            // The end index is inclusive: (1, 2) covers 'b' and 'c' of "abcd".
            marker.GetMarker<BoldMarker>().SetBold(1, 2);
            Assert.Equal("a<b>bc</b>d", owner.Text);
            marker.GetMarker<FontColorMarker>().SetColor(2, 3, Color.red);
            // Colouring 'c' and 'd' overlaps the bold run, and the tags are written crossing
            // rather than nested, with the colour as eight hex digits and no '#'.
            Assert.Equal("a<b>b<color value=FF0000FF>c</b>d</color>", owner.Text);
            Assert.True(marker.GetMarker<BoldMarker>().GetBold(1, 2));
            // Range 1 to 3 takes in 'd', which is not bold, so the whole range does not count as
            // bold.
            Assert.False(marker.GetMarker<BoldMarker>().GetBold(1, 3));
            Assert.Equal(1f, marker.GetMarker<FontColorMarker>().GetColor(3, 3).r, 3);

            // Insert, Substring and Remove return new strings; the Remove and UnColor results show
            // the owner's text is left unchanged by them.
            Assert.Equal("a<b>b<color value=FF0000FF>c</b>de</color>", marker.Insert(4, "e"));
            Assert.Equal("<b>b<color value=FF0000FF>c</b></color>", marker.Substring(1, 2));
            // Taking out 'b' and 'c' drops the bold run entirely and keeps the colour on 'd'.
            Assert.Equal("a<color value=FF0000FF>d</color>", marker.Remove(1, 2));
            marker.GetMarker<FontColorMarker>().UnColor(2, 3);
            Assert.Equal("a<b>bc</b>d", owner.Text);
            // Index 4 is past the end of the four characters.
            Assert.Throws<ArgumentOutOfRangeException>(() => marker.GetMarker<BoldMarker>().SetBold(3, 4));
        }

        [Fact]
        public void NumberValidatorsAllowOneLeadingMinusAndDecimalOneDot()
        {
            // An accepted character comes back unchanged, and '\0' means the character is refused.
            var integer = new IntegerValidator {CaretPosition = 2, CaretSelectPosition = 2};
            Assert.Equal('7', integer.Validate("12", 2, '7'));
            Assert.Equal('\0', integer.Validate("12", 2, '-'));
            integer.CaretPosition = integer.CaretSelectPosition = 0;
            Assert.Equal('-', integer.Validate("12", 0, '-'));
            // A digit may not go before an existing minus sign.
            Assert.Equal('\0', integer.Validate("-12", 0, '5'));
            integer.CaretPosition = 0;
            // Once the selection covers the minus sign, the typed digit would replace it, so '5'
            // is allowed.
            integer.CaretSelectPosition = 2;
            Assert.Equal('5', integer.Validate("-12", 0, '5'));
            Assert.Equal('\0', integer.Validate("1", 1, '.'));

            var dec = new DecimalValidator {CaretPosition = 1, CaretSelectPosition = 1};
            Assert.Equal('.', dec.Validate("1", 1, '.'));
            // A second dot is refused, and so is an exponent letter such as 'e'.
            Assert.Equal('\0', dec.Validate("1.5", 3, '.'));
            Assert.Equal('\0', dec.Validate("1", 1, 'e'));
        }

        [Fact]
        public void TextValidatorsFilterLettersEmailSymbolsAndNameCapitals()
        {
            var alnum = new AlphanumericValidator();
            Assert.Equal('Z', alnum.Validate("", 0, 'Z'));
            Assert.Equal('\0', alnum.Validate("", 0, '_'));
            // Underscores and non-ASCII letters such as 'é' are refused.
            Assert.Equal('\0', alnum.Validate("", 0, 'é'));

            var email = new EmailAddressValidator();
            Assert.Equal('@', email.Validate("a", 1, '@'));
            // Only one '@' is allowed, while '+' is accepted.
            Assert.Equal('\0', email.Validate("a@b", 3, '@'));
            Assert.Equal('+', email.Validate("a", 1, '+'));
            // A dot next to an existing dot is refused.
            Assert.Equal('\0', email.Validate("a.", 1, '.'));
            Assert.Equal('.', email.Validate("ab", 0, '.'));
            Assert.Equal('\0', email.Validate("a", 1, ' '));

            var name = new NameValidator();
            // The first letter and the first letter after a space or an apostrophe are
            // capitalised, and later letters are lowercased.
            Assert.Equal('J', name.Validate("", 0, 'j'));
            Assert.Equal('o', name.Validate("J", 1, 'O'));
            Assert.Equal('B', name.Validate("Ann ", 4, 'b'));
            Assert.Equal('N', name.Validate("O'", 2, 'N'));
            // A second apostrophe is refused here, as are a double space and any digit.
            Assert.Equal('\0', name.Validate("O'N", 3, '\''));
            Assert.Equal('\0', name.Validate("Ann ", 4, ' '));
            Assert.Equal('\0', name.Validate("Ann", 3, '3'));
        }

        [Fact]
        public void LayoutBreaksBetweenWordsOrWideCharactersAndKeepsClosingPunctuationOffALineStart()
        {
            var populator = new TextPopulator(NativeFactory.GetFontManager(), NativeFactory.GetTagParser());
            var settings = Settings(40, TpcMode.China);
            populator.Populate("aaa bbb", ref settings);
            Assert.Equal(2, populator.LineCount);
            Assert.Equal(4, populator.Lines[1].startCharIdx);
            Assert.Equal(3, populator.GetLineEndPosition(0));
            Assert.Equal(7, populator.GetLineEndPosition(1));
            // Y decreases downward, so the second line's top is lower.
            Assert.True(populator.Lines[1].topY < populator.Lines[0].topY);
            var b = populator.Characters[5];
            // Index 5 is the middle 'b'; a point three quarters across it is past its centre, so
            // the caret goes after it, at 6.
            Assert.Equal(6, populator.GetCharacterIndexFromPosition(new Vector2(b.cursorPos.x + b.charWidth * 0.75f, b.cursorPos.y - 1)));

            settings = Settings(42, TpcMode.China);
            populator.Populate("一二三，四", ref settings);
            Assert.Equal(2, populator.Lines[1].startCharIdx);
            settings = Settings(42, TpcMode.Latin);
            populator.Populate("一二三，四", ref settings);
            Assert.Equal(3, populator.Lines[1].startCharIdx);

            settings = Settings(40, TpcMode.China);
            populator.Populate("ab\n", ref settings);
            Assert.Equal(2, populator.LineCount);
            // The trailing newline opens an empty second line starting at index 3.
            Assert.Equal(3, populator.Lines[1].startCharIdx);
            // The entry at CharacterCount, one past the last character, holds the end caret
            // position, which sits on that empty line.
            Assert.Equal(populator.Lines[1].topY, populator.Characters[populator.CharacterCount].cursorPos.y);
        }

        /// <summary>
        /// Records each setter call as text, in order, so the toolbar's output can be compared as
        /// one sequence; GetHyperlink only returns Link and records nothing.
        /// </summary>
        private class RecordedText : IRichText
        {
            public readonly List<string> Calls = new List<string>();
            public string Link = "";
            public void SetFont(string fontName) { Calls.Add("SetFont " + fontName); }
            public void SetFontSize(int fontSize) { Calls.Add("SetFontSize " + fontSize); }
            public void SetBold(bool on) { Calls.Add("SetBold " + on); }
            public void SetItalic(bool on) { Calls.Add("SetItalic " + on); }
            public void SetUnderline(bool on) { Calls.Add("SetUnderline " + on); }
            public void SetStrike(bool on) { Calls.Add("SetStrike " + on); }
            public void SetFontColor(Color color) { Calls.Add("SetFontColor " + color); }
            public void SetBackgroundColor(Color color) { Calls.Add("SetBackgroundColor " + color); }
            public void UnBackgroundColor() { Calls.Add("UnBackgroundColor"); }
            public string GetHyperlink() { return Link; }
            public void SetHyperlink(string link) { Calls.Add("SetHyperlink " + link); }
            public void UnHyperlink() { Calls.Add("UnHyperlink"); }
            public void SetCharSpacing(float value) { Calls.Add("SetCharSpacing " + value); }
            public void SetSupMark(bool on) { Calls.Add("SetSupMark " + on); }
            public void SetSubMark(bool on) { Calls.Add("SetSubMark " + on); }
        }

        /// <summary>
        /// A plain settable IRichTextInfo used to feed UpdateUi.
        /// </summary>
        private class Info : IRichTextInfo
        {
            public string Font { get; set; }
            public int FontSize { get; set; }
            public bool IsBold { get; set; }
            public bool IsItalic { get; set; }
            public bool IsUnderline { get; set; }
            public bool IsStrike { get; set; }
            public bool IsSupMark { get; set; }
            public bool IsSubMark { get; set; }
            public bool IsHyperlink { get; set; }
        }

        [Fact]
        public void TextEditorToolbarSendsEachStyleToItsTextAndShowsTheTextsStylesWithoutSendingThem()
        {
            var toolbar = Object.Instantiate(Resources.Load<GameObject>("MeldeLor/RichTextEditor"), _canvas.transform);
            var editor = new RichTextEditor(toolbar.transform);
            // Initialization runs before any text or fonts are given to the editor.
            editor.Initialization();
            var text = new RecordedText { Link = "http://a.org" };
            editor.RichText = text;
            editor.AddFont("Arial");
            editor.AddFont("SimHei");
            // The repeated "Arial" is not added a second time.
            editor.AddFont("Arial");
            var font = toolbar.transform.Find("Top/Font").GetComponent<Dropdown>();
            Assert.Equal(new[] { "Arial", "SimHei" }, font.options.Select(o => o.text).ToArray());
            // Attaching the text and adding fonts sends nothing to it.
            Assert.Empty(text.Calls);

            var bold = toolbar.transform.Find("Top/Group/Bold/Button");
            EventSystem.SimulateClick(bold.gameObject);
            // The first click shows the check and sends true; the second click sends false.
            Assert.True(bold.Find("Check").gameObject.activeSelf);
            EventSystem.SimulateClick(bold.gameObject);
            EventSystem.SimulateClick(toolbar.transform.Find("Buttom/SupMark/Button").gameObject);
            // Per the assertions, index 6 of the size list sends 18 and size 24 later selects
            // index 9.
            toolbar.transform.Find("Top/FontSize").GetComponent<Dropdown>().value = 6;
            toolbar.transform.Find("Buttom/Charspacing").GetComponent<Dropdown>().value = 2;
            font.value = 1;
            EventSystem.SimulateClick(toolbar.transform.Find("Top/TextColor/TextColorSetter").gameObject);

            // the hyperlink panel opens on the text's link; its remove button takes the link off (once as the field
            // empties, once as the edit ends)
            var hyperlink = toolbar.transform.Find("Buttom/Hyperlink/Button");
            EventSystem.SimulateClick(hyperlink.gameObject);
            var panel = toolbar.transform.Find("HyperlinkPanel");
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal("http://a.org", panel.GetComponentInChildren<InputField>().text);
            EventSystem.SimulateClick(panel.Find("Remove").gameObject);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal(new[] { "SetBold True", "SetBold False", "SetSupMark True", "SetFontSize 18", "SetCharSpacing 2", "SetFont SimHei",
                "SetFontColor RGBA(0.196, 0.196, 0.196, 1.000)", "UnHyperlink", "UnHyperlink" }, text.Calls.ToArray());

            // Cleared so that only calls made by UpdateUi would be seen.
            text.Calls.Clear();
            editor.UpdateUi(new Info { Font = "Arial", FontSize = 24, IsItalic = true, IsHyperlink = true });
            Assert.Equal(0, font.value);
            Assert.Equal(9, toolbar.transform.Find("Top/FontSize").GetComponent<Dropdown>().value);
            Assert.True(toolbar.transform.Find("Top/Group/Italic/Button/Check").gameObject.activeSelf);
            // UpdateUi shows the given info as it stands, so SupMark, switched on earlier, now
            // shows unchecked, and none of these changes is sent back to the text.
            Assert.False(toolbar.transform.Find("Buttom/SupMark/Button/Check").gameObject.activeSelf);
            Assert.True(hyperlink.Find("Check").gameObject.activeSelf);
            Assert.Empty(text.Calls);
        }
    }
}
