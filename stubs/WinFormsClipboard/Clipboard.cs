// Stand-in for the desktop clipboard of System.Windows.Forms (Clipboard.SetDataObject), which 045 copies a published
// book's id with; Mono's own needs an X display. The part references this assembly instead of System.Windows.Forms.
// The clipboard is the player's own (the engine stand-in's GUIUtility.systemCopyBuffer, which the program pastes
// from); each copy is printed with the prefix [Clipboard].
namespace System.Windows.Forms
{
    public static class Clipboard
    {
        /// <summary>Puts the data's text on the clipboard.</summary>
        public static void SetDataObject(object data)
        {
            string text = data == null ? "" : data.ToString();
            UnityEngine.GUIUtility.systemCopyBuffer = text;
            Console.WriteLine("[Clipboard] " + text);
        }
    }
}
