using UnityEngine;

namespace MeldeLor.UI.Extension
{
    /// <summary>
    /// Finds the canvas a UI object is drawn on.
    /// </summary>
    public class CanvasFinder
    {
        /// <summary>
        /// The transform of the root canvas above (or at) the object, or null when it is on none.
        /// </summary>
        public Transform FindCanvas(GameObject gameObject)
        {
            var canvas = gameObject.GetComponentInParent<Canvas>();
            if (canvas == null) return null;
            return canvas.rootCanvas.transform;
        }
    }
}
