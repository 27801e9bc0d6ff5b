using UnityEngine;

namespace TempAPPCommon
{
    /// <summary>The app's notices by their EventTypeDef tag (the network module reports NetworkError here); each is logged.</summary>
    public static class EventMgr
    {
        public static void Dispatch(EventTypeDef type)
        {
            Debug.Log("EventMgr: " + type);
        }
    }
}
