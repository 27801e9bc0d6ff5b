using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// The sizes and colours a control's creator builds with.
    /// </summary>
    public interface IConfig
    {
        /// <summary>A thin element's size: a horizontal bar's length and thickness.</summary>
        Vector2 ThinElementSize { get; }

        Color DefaultSelectableColor { get; }
    }
}
