using UnityEngine;

namespace NSLog
{
    /// <summary>The app log: each line tagged with its level, written to the engine's console.</summary>
    public static class AppLog
    {
        public static void Info(string msg) { Debug.Log("[App] " + msg); }
        public static void Warn(string msg) { Debug.LogWarning("[App] " + msg); }
        public static void Error(string msg) { Debug.LogError("[App] " + msg); }
    }
}
