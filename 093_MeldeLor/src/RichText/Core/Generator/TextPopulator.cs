using System.Collections.Generic;
using RichText.Common;
using RichText.Core.Config;
using RichText.Core.Fnt;
using RichText.Core.Pinyin;
using RichText.Core.Tags;
using UnityEngine;

namespace RichText.Core.Generator
{
    /// <summary>
    /// Lays rich text out as Unity's TextGenerator does plain text, in pixels (local units times the scale factor) in the
    /// text rect's local space: the tag parser gives the styled characters, the fonts their advances, then lines are
    /// broken (at '\n', and where the rect is full between words or wide characters, under the mode's line-break rules),
    /// aligned and offset. Characters holds one entry per character plus one for the end of the text (where a caret after
    /// the last character stands); CharacterCount counts the characters without it. With PopulateVertex, Verts holds the
    /// quads to draw (backgrounds, outlines, glyphs, underlines, strike lines, pinyin) and the virtual characters' rects are
    /// reported to the settings' IVirtualCharsNotify.
    /// </summary>
    public class TextPopulator
    {
        /// <summary>A line is this many times the font size high, as the engine's fonts are.</summary>
        private const float LineHeightFactor = 1.15f;
        private const float PinyinScale = 0.5f;
        private const float SubSupScale = 0.6f;
        private const float ItalicSlant = 0.2f;

        private static readonly IPinyin PinyinSource = new global::RichText.Pinyin.NPinyin();

        private readonly IFontManager _fontManager;
        private readonly ITagParser _tagParser;
        private readonly List<Character> _characters = new List<Character>();
        private readonly List<UICharacter> _uiCharacters = new List<UICharacter>();
        private readonly List<UILine> _lines = new List<UILine>();
        private readonly List<float> _widths = new List<float>();
        private readonly List<float> _heights = new List<float>();
        private readonly List<int> _lineStarts = new List<int>();
        private readonly List<UIVertexs> _verts = new List<UIVertexs>();
        private readonly ObjectPool<UIVertexs> _vertsPool = new ObjectPool<UIVertexs>(null, v =>
        {
            v.Mat = null;
            v.MainTexture = null;
            v.Vertexs.Clear();
        });
        private readonly UIVertex[] _quad = new UIVertex[4];
        private float _scale = 1f;
        private float _spacing;
        private Rect _rect;

        public TextPopulator(IFontManager fontManager, ITagParser tagParser)
        {
            _fontManager = fontManager;
            _tagParser = tagParser;
        }

        public IList<UICharacter> Characters => _uiCharacters;
        public IList<UILine> Lines => _lines;
        public int LineCount => _lines.Count;
        public int CharacterCount => _uiCharacters.Count - 1;
        public int CharacterCountVisible => _uiCharacters.Count - 1;
        public List<UIVertexs> Verts => _verts;
        /// <summary>The box of all lines, in pixels.</summary>
        public Rect RectExtents { get; private set; }

        public void Populate(string text, ref TextPopulatorSettings settings)
        {
            _scale = settings.ScaleFactor > 0 ? settings.ScaleFactor : 1f;
            _spacing = settings.CharSpacing * _scale;
            _tagParser.Parse(text, settings.SupportRichText, _characters);
            Measure(ref settings);
            BreakLines(ref settings);
            Place(ref settings);
            ClearVerts();
            if (settings.PopulateVertex)
                BuildVerts(ref settings);
        }

        public float GetPreferredWidth(string text, ref TextPopulatorSettings settings)
        {
            var s = settings;
            s.HorizontalOverflow = HorizontalWrapMode.Overflow;
            s.PopulateVertex = false;
            Populate(text, ref s);
            return RectExtents.width;
        }

        public float GetPreferredHeight(string text, ref TextPopulatorSettings settings)
        {
            var s = settings;
            s.PopulateVertex = false;
            Populate(text, ref s);
            return RectExtents.height;
        }

        /// <summary>The character at index with its box (the end of the text included); a default one past that.</summary>
        public Character GetCharacter(int index)
        {
            if (index < 0 || index >= _characters.Count) return new Character {Idx = -1, Hyperlink = string.Empty};
            return _characters[index];
        }

        /// <summary>The index of a line's last character; for the last line the end of the text.</summary>
        public int GetLineEndPosition(int line)
        {
            line = Mathf.Max(line, 0);
            if (line + 1 < _lines.Count)
                return _lines[line + 1].startCharIdx - 1;
            return CharacterCountVisible;
        }

        /// <summary>True when the point (local units) is on a character.</summary>
        public bool IsOverlayText(Vector2 localPos)
        {
            return GetCaretPosition(localPos) >= 0;
        }

        /// <summary>The index of the character under the point (local units), -1 when it is on none.</summary>
        public int GetCaretPosition(Vector2 localPos)
        {
            var p = localPos * _scale;
            for (var i = 0; i < CharacterCount; i++)
            {
                var c = _characters[i];
                if (c.Ch == '\n' && !c.Placeholder.Valid) continue;
                if (c.RectExtents.Contains(p)) return i;
            }
            return -1;
        }

        /// <summary>
        /// Where a caret goes for a point (local units): on the nearest line, before the first character whose middle is
        /// right of the point, else at the line's end.
        /// </summary>
        public int GetCharacterIndexFromPosition(Vector2 localPos)
        {
            if (_lines.Count == 0) return 0;
            var line = GetCharacterLineFromPosition(localPos);
            var p = localPos * _scale;
            var end = GetLineEndPosition(line);
            for (var i = _lines[line].startCharIdx; i < end; i++)
            {
                var c = _uiCharacters[i];
                if (p.x < c.cursorPos.x + c.charWidth * 0.5f) return i;
            }
            return end;
        }

        /// <summary>The line nearest a point (local units): the first whose bottom is below it, else the last.</summary>
        public int GetCharacterLineFromPosition(Vector2 localPos)
        {
            var p = localPos * _scale;
            for (var i = 0; i < _lines.Count; i++)
                if (p.y >= _lines[i].topY - _lines[i].height) return i;
            return Mathf.Max(0, _lines.Count - 1);
        }

        private bool IsNewline(int i)
        {
            return i < _characters.Count && _characters[i].Ch == '\n' && !_characters[i].Placeholder.Valid;
        }

        private bool IsSpace(int i)
        {
            var c = _characters[i];
            return !c.Placeholder.Valid && (c.Ch == ' ' || c.Ch == '\t' || c.Ch == '\u3000');
        }

        /// <summary>A character a line may break before or after, as CJK characters and inline objects are.</summary>
        private bool IsWide(int i)
        {
            var c = _characters[i];
            return c.Placeholder.Valid || c.Ch >= 0x2E80;
        }

        private float GlyphSize(ref Character c)
        {
            return c.Size * _scale * (c.Sub || c.Sup ? SubSupScale : 1f);
        }

        private static FontStyle Style(ref Character c)
        {
            if (c.Bold && c.Italic) return FontStyle.BoldAndItalic;
            if (c.Bold) return FontStyle.Bold;
            return c.Italic ? FontStyle.Italic : FontStyle.Normal;
        }

        private float Advance(UnityEngine.Font font, char ch, float size, FontStyle style)
        {
            CharacterInfo info;
            font.GetCharacterInfo(ch, out info, Mathf.Max(1, Mathf.RoundToInt(size)), style);
            return info.advance;
        }

        /// <summary>Each character's width and the line height it needs.</summary>
        private void Measure(ref TextPopulatorSettings settings)
        {
            _widths.Clear();
            _heights.Clear();
            for (var i = 0; i < _characters.Count; i++)
            {
                var c = _characters[i];
                var lineHeight = c.Size * _scale * LineHeightFactor;
                float width;
                if (c.Placeholder.Valid)
                {
                    var size = settings.VirtualCharsNotify != null
                        ? settings.VirtualCharsNotify.GetCharSize(c.Placeholder.Data)
                        : new Vector2(c.Size, c.Size);
                    width = size.x * _scale;
                    lineHeight = Mathf.Max(lineHeight, size.y * _scale);
                }
                else if (c.Ch == '\n')
                    width = 0f;
                else
                    width = Advance(_fontManager.GetFont(c.FontName), c.Ch, GlyphSize(ref c), Style(ref c));
                if (c.Pinyin && !c.Placeholder.Valid)
                    lineHeight += c.Size * _scale * PinyinScale * LineHeightFactor;
                _widths.Add(width);
                _heights.Add(lineHeight);
            }
        }

        /// <summary>The index each line starts at.</summary>
        private void BreakLines(ref TextPopulatorSettings settings)
        {
            _lineStarts.Clear();
            _lineStarts.Add(0);
            var wrap = settings.HorizontalOverflow == HorizontalWrapMode.Wrap && settings.GenerationExtents.x > 0;
            var maxWidth = wrap ? settings.GenerationExtents.x * _scale : float.MaxValue;
            var rule = LineBreakRule.For(settings.TpcMode);
            var lineStart = 0;
            var x = 0f;
            for (var i = 0; i < _characters.Count; i++)
            {
                if (IsNewline(i))
                {
                    lineStart = i + 1;
                    _lineStarts.Add(lineStart);
                    x = 0f;
                    continue;
                }
                // A space may stand past the edge; anything else that does not fit starts a new line.
                if (x + _widths[i] > maxWidth && i > lineStart && !IsSpace(i))
                {
                    lineStart = FindBreak(lineStart, i, rule);
                    _lineStarts.Add(lineStart);
                    x = 0f;
                    for (var j = lineStart; j < i; j++) x += _widths[j] + _spacing;
                }
                x += _widths[i] + _spacing;
            }
        }

        /// <summary>The last place in (lineStart, i] a line may break before; i itself when a word fills the whole line.</summary>
        private int FindBreak(int lineStart, int i, LineBreakRule rule)
        {
            for (var b = i; b > lineStart; b--)
            {
                var opportunity = IsSpace(b - 1) || IsWide(b - 1) || IsWide(b);
                if (opportunity && rule.CanBreakBetween(_characters[b - 1].Ch, _characters[b].Ch))
                    return b;
            }
            return i;
        }

        /// <summary>Positions every character and line from the line starts, the rect, alignment and offset.</summary>
        private void Place(ref TextPopulatorSettings settings)
        {
            _uiCharacters.Clear();
            _lines.Clear();
            var count = _characters.Count;
            var defaultHeight = (settings.Size > 0 ? settings.Size : 14) * _scale * LineHeightFactor;
            var lineSpacing = settings.LineSpacing > 0 ? settings.LineSpacing : 1f;

            var extents = settings.GenerationExtents * _scale;
            var left = -settings.Pivot.x * extents.x;
            var top = (1f - settings.Pivot.y) * extents.y;
            _rect = new Rect(left, top - extents.y, extents.x, extents.y);

            // Heights and widths of the lines first: the block is aligned as a whole.
            var lineCount = _lineStarts.Count;
            var heights = new float[lineCount];
            var widths = new float[lineCount];
            var total = 0f;
            for (var l = 0; l < lineCount; l++)
            {
                var start = _lineStarts[l];
                var end = l + 1 < lineCount ? _lineStarts[l + 1] : count;
                var height = 0f;
                var x = 0f;
                var width = 0f;
                for (var i = start; i < end; i++)
                {
                    height = Mathf.Max(height, _heights[i]);
                    x += _widths[i];
                    if (!IsSpace(i) && !IsNewline(i)) width = x;
                    x += _spacing;
                }
                heights[l] = height > 0 ? height : defaultHeight;
                widths[l] = width;
                total += l + 1 < lineCount ? heights[l] * lineSpacing : heights[l];
            }

            var vertical = (int) settings.TextAnchor / 3;
            var horizontal = (int) settings.TextAnchor % 3;
            var offset = settings.ContentOffset * _scale;
            var lineTop = vertical == 0 ? top : vertical == 1 ? top - (extents.y - total) * 0.5f : top - extents.y + total;
            lineTop += offset.y;
            float minX = float.MaxValue, maxX = float.MinValue;
            for (var l = 0; l < lineCount; l++)
            {
                var start = _lineStarts[l];
                var end = l + 1 < lineCount ? _lineStarts[l + 1] : count;
                var x0 = horizontal == 0 ? left : horizontal == 1 ? left + (extents.x - widths[l]) * 0.5f : left + extents.x - widths[l];
                x0 += offset.x;
                var height = heights[l];
                var x = x0;
                for (var i = start; i < end; i++)
                {
                    _uiCharacters.Add(new UICharacter {cursorPos = new Vector2(x, lineTop), charWidth = _widths[i], idx = _characters[i].Idx});
                    var c = _characters[i];
                    c.RectExtents = new Rect(x, lineTop - height, _widths[i], height);
                    _characters[i] = c;
                    x += _widths[i] + _spacing;
                }
                if (l == lineCount - 1)
                {
                    // The end of the text: where a caret after the last character stands.
                    _uiCharacters.Add(new UICharacter {cursorPos = new Vector2(x, lineTop), charWidth = 0f, idx = -1});
                    var endChar = _tagParser.DefaultCharacter;
                    endChar.Hyperlink = string.Empty;
                    endChar.RectExtents = new Rect(x, lineTop - height, 0f, height);
                    _characters.Add(endChar);
                }
                _lines.Add(new UILine {startCharIdx = start, topY = lineTop, height = height, rect = new Rect(x0, lineTop - height, widths[l], height)});
                minX = Mathf.Min(minX, x0);
                maxX = Mathf.Max(maxX, x0 + widths[l]);
                if (l + 1 < lineCount) lineTop -= height * lineSpacing;
            }
            var first = _lines[0];
            var last = _lines[_lines.Count - 1];
            RectExtents = Rect.MinMaxRect(minX, last.topY - last.height, maxX, first.topY);
        }

        private void ClearVerts()
        {
            for (var i = 0; i < _verts.Count; i++) _vertsPool.Release(_verts[i]);
            _verts.Clear();
        }

        private UIVertexs Batch(Material mat, Texture texture)
        {
            for (var i = 0; i < _verts.Count; i++)
                if (_verts[i].Mat == mat && _verts[i].MainTexture == texture) return _verts[i];
            var batch = _vertsPool.Get();
            batch.Mat = mat;
            batch.MainTexture = texture;
            _verts.Add(batch);
            return batch;
        }

        /// <summary>
        /// Quads for every character shown: a truncated text shows only the lines that fit the rect's height, a clipped
        /// one only the characters inside the rect.
        /// </summary>
        private void BuildVerts(ref TextPopulatorSettings settings)
        {
            var solid = Batch(null, Texture2D.whiteTexture);
            var notify = settings.VirtualCharsNotify;
            for (var l = 0; l < _lines.Count; l++)
            {
                var line = _lines[l];
                if (settings.VerticalOverflow == VerticalWrapMode.Truncate && l > 0 && line.topY - line.height < _rect.yMin - 0.01f)
                    break;
                var end = l + 1 < _lines.Count ? _lines[l + 1].startCharIdx : CharacterCount;
                for (var i = line.startCharIdx; i < end; i++)
                {
                    var c = _characters[i];
                    var box = c.RectExtents;
                    if (settings.Clip && !box.Overlaps(_rect)) continue;
                    if (c.Placeholder.Valid)
                    {
                        if (notify != null)
                            notify.CharRectChanged(c.Placeholder.Data, new Rect(box.x / _scale, box.y / _scale, box.width / _scale, box.height / _scale));
                        continue;
                    }
                    if (c.Ch == '\n') continue;
                    if (c.BgColor.a > 0f) AddQuad(solid, box, c.BgColor, 0f);
                    var font = _fontManager.GetFont(c.FontName);
                    var batch = Batch(font.material, font.material != null ? font.material.mainTexture : null);
                    var glyphSize = GlyphSize(ref c);
                    var baseY = box.yMin + (c.Sub ? -glyphSize * 0.25f : c.Sup ? c.Size * _scale * 0.5f : 0f);
                    var glyph = new Rect(box.x, baseY, _widths[i], glyphSize);
                    var slant = c.Italic ? glyphSize * ItalicSlant : 0f;
                    if (c.Outline.Border > 0f && c.Ch != ' ')
                    {
                        var b = c.Outline.Border * _scale;
                        AddQuad(batch, new Rect(glyph.x - b, glyph.y, glyph.width, glyph.height), c.Outline.Color, slant);
                        AddQuad(batch, new Rect(glyph.x + b, glyph.y, glyph.width, glyph.height), c.Outline.Color, slant);
                        AddQuad(batch, new Rect(glyph.x, glyph.y - b, glyph.width, glyph.height), c.Outline.Color, slant);
                        AddQuad(batch, new Rect(glyph.x, glyph.y + b, glyph.width, glyph.height), c.Outline.Color, slant);
                    }
                    if (c.Ch != ' ') AddQuad(batch, glyph, c.Color, slant);
                    var thickness = Mathf.Max(1f, c.Size * _scale / 14f);
                    if (c.Underline || !string.IsNullOrEmpty(c.Hyperlink))
                        AddQuad(solid, new Rect(box.x, box.yMin, _widths[i] + _spacing, thickness), c.Color, 0f);
                    if (c.Strike)
                        AddQuad(solid, new Rect(box.x, box.yMin + glyphSize * 0.4f, _widths[i] + _spacing, thickness), c.Color, 0f);
                    if (c.Pinyin)
                        AddPinyin(batch, font, ref c, box, _widths[i]);
                }
            }
            if (notify != null) notify.End();
        }

        /// <summary>The character's pinyin, centred over it in the band above its glyph.</summary>
        private void AddPinyin(UIVertexs batch, UnityEngine.Font font, ref Character c, Rect box, float charWidth)
        {
            var pinyin = PinyinSource.GetPinyin(c.Ch);
            if (string.IsNullOrEmpty(pinyin)) return;
            var size = c.Size * _scale * PinyinScale;
            var width = 0f;
            for (var k = 0; k < pinyin.Length; k++) width += Advance(font, pinyin[k], size, FontStyle.Normal);
            var x = box.x + (charWidth - width) * 0.5f;
            var y = box.yMax - size * LineHeightFactor;
            for (var k = 0; k < pinyin.Length; k++)
            {
                var w = Advance(font, pinyin[k], size, FontStyle.Normal);
                AddQuad(batch, new Rect(x, y, w, size), c.Color, 0f);
                x += w;
            }
        }

        /// <summary>Four vertices (bottom-left, top-left, top-right, bottom-right); slant shifts the top ones right.</summary>
        private void AddQuad(UIVertexs batch, Rect r, Color color, float slant)
        {
            for (var k = 0; k < 4; k++)
            {
                _quad[k] = UIVertex.simpleVert;
                _quad[k].color = color;
            }
            _quad[0].position = new Vector3(r.xMin, r.yMin);
            _quad[1].position = new Vector3(r.xMin + slant, r.yMax);
            _quad[2].position = new Vector3(r.xMax + slant, r.yMax);
            _quad[3].position = new Vector3(r.xMax, r.yMin);
            _quad[0].uv0 = new Vector2(0, 0);
            _quad[1].uv0 = new Vector2(0, 1);
            _quad[2].uv0 = new Vector2(1, 1);
            _quad[3].uv0 = new Vector2(1, 0);
            batch.Vertexs.AddRange(_quad);
        }
    }
}
