using UnityEngine;

namespace MeldeLor.UI.Skin.Core
{
    /// <summary>
    /// A skin suite dresses a control made by a creator: it looks its parts up by child path and
    /// gives them sprites from a skin set.
    /// </summary>
    public interface ISkinSuite
    {
        /// <summary>
        /// Applies the skin to the control's root object.
        /// </summary>
        void Apply(GameObject target);
    }
}
