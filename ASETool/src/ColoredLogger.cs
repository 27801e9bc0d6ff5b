/*
 * Wraps formatted text in a Unity rich-text colour tag and sends it to the console: debug and info
 * both go to Debug.Log, errors to Debug.LogError.
 */
using UnityEngine;

namespace ASETool
{
    /// <summary>Logs formatted messages to the Unity console in a colour (rich-text color tag).</summary>
    public static class ColoredLogger
    {
        public static void LogDebug(Color color, string format, params object[] args)
        {
            Debug.Log(Colored(color, format, args));
        }

        public static void LogInfo(Color color, string format, params object[] args)
        {
            Debug.Log(Colored(color, format, args));
        }

        public static void LogError(Color color, string format, params object[] args)
        {
            Debug.LogError(Colored(color, format, args));
        }

        private static string Colored(Color color, string format, object[] args)
        {
            // With no args the format is used as it is, so braces in plain text are not read as
            // placeholders.
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            // Each channel is clamped to 0-1, scaled by 255 and truncated to two hex digits; a red
            // of 0.5 gives 127, written 7F.
            return string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (int)(Mathf.Clamp01(color.r) * 255), (int)(Mathf.Clamp01(color.g) * 255), (int)(Mathf.Clamp01(color.b) * 255), text);
        }
    }
}
