using UnityEngine;

namespace PlayerShellCommon.Utils
{
    /// <summary>The player's UI shortcut: a transform's UIListener.</summary>
    public static class UIExtensions
    {
        public static UIListener Get(this Transform transform)
        {
            return UIListener.Get(transform);
        }
    }
}
