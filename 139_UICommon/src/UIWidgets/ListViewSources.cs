using System.Collections.Generic;
using UnityEngine;

namespace UIWidgets
{
    /// <summary>
    /// Source of ListView.
    /// </summary>
    public enum ListViewSources
    {
        /// <summary>
        /// List of data for ListView.
        /// </summary>
        List,

        /// <summary>
        /// Directory tree for ListView.
        /// </summary>
        File,
    }

    /// <summary>
    /// List view direction.
    /// </summary>
    public enum ListViewDirection
    {
        /// <summary>
        /// Horizontal.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Vertical.
        /// </summary>
        Vertical,
    }
}
