using System;

namespace ContextMenuStrip
{
    /// <summary>
    /// The context menu's built-in assets (the sub-menu arrow "UITriangle"), loaded once from its bundle in
    /// StreamingAssets.
    /// </summary>
    public interface IEBuiltinResources
    {
        void Initialize();

        /// <summary>A loaded asset by name; null when it is not loaded.</summary>
        T Get<T>(string asset) where T : UnityEngine.Object;

        void LoadSync<T>(string path, string asset, Action<T> callback, bool releactive = true) where T : UnityEngine.Object;
    }
}
