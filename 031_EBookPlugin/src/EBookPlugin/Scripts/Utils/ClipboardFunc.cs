using UnityEngine;

namespace EBookPlugin.Scripts.Utils
{
    /// <summary>The system clipboard (the reader's "copy" of selected text).</summary>
    public static class ClipboardFunc
    {
        public static void CopyText(string text)
        {
            GUIUtility.systemCopyBuffer = text ?? string.Empty;
        }
    }
}
