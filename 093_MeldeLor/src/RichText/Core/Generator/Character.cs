using RichText.Core.Tags.OutlineTag;
using RichText.Core.Tags.PlaceHolderTag;
using UnityEngine;

namespace RichText.Core.Generator
{
    /// <summary>
    /// One character of a rich text with the style its tags gave it. Idx is its index in the source text (-1 for a virtual
    /// character made by a placeholder tag). RectExtents is set by layout: the character's box in pixels, in the text's
    /// local space.
    /// </summary>
    public struct Character
    {
        public char Ch;
        public int Idx;
        public string FontName;
        public int Size;
        public Color Color;
        public bool Bold;
        public bool Italic;
        public bool Underline;
        public bool Strike;
        public bool Sub;
        public bool Sup;
        public bool Pinyin;
        /// <summary>Clear (alpha 0) means no background.</summary>
        public Color BgColor;
        /// <summary>Empty means no link.</summary>
        public string Hyperlink;
        public Outline Outline;
        public Placeholder Placeholder;
        public Rect RectExtents;
    }
}
