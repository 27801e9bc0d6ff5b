// Part of the Unity engine stand-in: the on-screen keyboard of phones and consoles. This is a desktop player: the keyboard is
// not supported, so input fields take typed keys (Event) instead; an opened keyboard only keeps its text and state.
namespace UnityEngine
{
    public struct RangeInt
    {
        public int start;
        public int length;
        public RangeInt(int start, int length) { this.start = start; this.length = length; }
        public int end { get { return start + length; } }
    }

    public sealed partial class TouchScreenKeyboard
    {
        public static bool isSupported { get { return false; } }
        public static bool hideInput { get; set; }

        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; set; }
        public bool wasCanceled { get; set; }
        public bool canGetSelection { get { return true; } }
        public RangeInt selection { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
        {
            return Open(text, keyboardType, autocorrection, multiline, false);
        }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
        {
            text = text ?? "";
            return new TouchScreenKeyboard { text = text, active = true, selection = new RangeInt(text.Length, 0) };
        }
    }
}
