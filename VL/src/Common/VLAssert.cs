using UnityEngine;

namespace VL.Common
{
    /// <summary>
    /// The company's assertion/log helper, written from its callers: errors go to the Unity log.
    /// </summary>
    public static class VLAssert
    {
        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
