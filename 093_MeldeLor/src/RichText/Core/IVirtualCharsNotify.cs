using UnityEngine;

namespace RichText.Core
{
    /// <summary>
    /// Told about the virtual characters (placeholder tags) of a text: asked for the size each one reserves, then given the
    /// rect it got in the text's local space after each layout, then End once all of them were placed.
    /// </summary>
    public interface IVirtualCharsNotify
    {
        Vector2 GetCharSize(string charData);
        void CharRectChanged(string charData, Rect rect);
        void End();
    }
}
