using UnityEngine;

namespace RichText.Core.Generator
{
    /// <summary>
    /// Where layout put a character, in pixels in the text's local space: cursorPos is the top-left of its place in the
    /// line, charWidth its advance (without character spacing). idx is its index in the source text, -1 when it has none
    /// (a placeholder's virtual character, or the end-of-text position).
    /// </summary>
    public struct UICharacter
    {
        public Vector2 cursorPos;
        public float charWidth;
        public int idx;
    }

    /// <summary>
    /// A laid-out line, in pixels: the index of its first character, the y of its top, its height and its box (the
    /// width of its characters).
    /// </summary>
    public struct UILine
    {
        public int startCharIdx;
        public float topY;
        public float height;
        public Rect rect;
    }
}
