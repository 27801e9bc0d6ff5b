using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// The built-in sprites a control's creator gives its images before a skin or the designer sets their own.
    /// </summary>
    public interface IResources
    {
        /// <summary>The plain sliced sprite of buttons and handles.</summary>
        Sprite Standard { get; }

        /// <summary>The sprite of tracks and panels.</summary>
        Sprite Background { get; }
    }
}
