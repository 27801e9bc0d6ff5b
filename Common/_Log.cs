using System;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// The log of the messaging parts (061, 067): each line goes to the engine's console as "[level] sender: message"
    /// (the sender's type name; "-" for none).
    /// </summary>
    public static class _Log
    {
        public static void Info(string message)
        {
            Info(null, message);
        }

        public static void Info(object sender, string message)
        {
            Debug.Log(Line("Info", sender, message));
        }

        public static void Error(Exception exception)
        {
            Debug.LogError(Line("Error", null, exception == null ? "" : exception.ToString()));
        }

        private static string Line(string level, object sender, string message)
        {
            return string.Format("[{0}] {1}: {2}", level, sender == null ? "-" : sender.GetType().Name, message);
        }
    }
}
