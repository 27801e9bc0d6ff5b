using UnityEngine;

namespace UICommon.Editor
{
    /// <summary>
    /// Tells the designer's user of a rejected edit (an inspector value out of range, a file that does not load).
    /// </summary>
    public static class NotifyMessage
    {
        public static void SendWarning(string message)
        {
            Debug.LogWarning(message);
        }
    }
}
