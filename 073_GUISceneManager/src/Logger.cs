/*
 * Writes messages to Unity's console behind a fixed assembly prefix, wrapped in rich-text color
 * tags: green for logs, yellow for warnings.
 */
using UnityEngine;

namespace GUISceneManager 
{
    static class Logger
    {
        static string AssemblyName = "[Scene.dll] << ";
        public static void Log(string message) 
        {
            Debug.Log(string.Format("<color=green> {0} {1} </color>", AssemblyName, message));
        }
        public static void LogWarning(string message)
        {
            Debug.LogWarning(string.Format("<color=yellow>{0}{1}</color>", AssemblyName, message));
        }
    }
}
