using UnityEngine;

namespace RichText.Core.Generator
{
    /// <summary>
    /// What a layout needs besides the text: the rect (GenerationExtents, Pivot, in local units), alignment, overflow,
    /// the canvas scale (ScaleFactor: local units to pixels), default size, spacing, scroll offset (ContentOffset, local
    /// units), and whether vertices for display are wanted.
    /// </summary>
    public struct TextPopulatorSettings
    {
        public TpcMode TpcMode;
        public Vector2 GenerationExtents;
        public TextAnchor TextAnchor;
        public HorizontalWrapMode HorizontalOverflow;
        public VerticalWrapMode VerticalOverflow;
        public float ScaleFactor;
        public int Size;
        public Vector2 Pivot;
        public float CharSpacing;
        public float LineSpacing;
        public bool PopulateVertex;
        public bool SupportRichText;
        public bool Clip;
        public Vector2 ContentOffset;
        public IVirtualCharsNotify VirtualCharsNotify;
    }
}
