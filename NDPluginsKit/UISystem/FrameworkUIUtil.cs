using UnityEngine;

namespace NDPluginsKit.UISystem
{
    /// <summary>Helpers for dialogs: the name binding over a dialog's tree (082's DlgLoginContainer).</summary>
    public static class FrameworkUIUtil
    {
        public static FrameworkUIBind GetUiBind(Transform root)
        {
            return new FrameworkUIBind(root);
        }
    }
}
