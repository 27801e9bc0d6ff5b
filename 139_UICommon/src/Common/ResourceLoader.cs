using Common.Resources;
using UnityEngine;

namespace Common
{
    /// <summary>Loads the designer's own assets.</summary>
    public static class ResourceLoader
    {
        /// <summary>The catalogue thumbnail of a control type (Resources/Thumbnail/TYPE), or null if there is none.</summary>
        public static Texture2D GetThumbnail(string type)
        {
            return UnityEngine.Resources.Load<Texture2D>(ResourcePaths.Thumbnail + type);
        }
    }
}
