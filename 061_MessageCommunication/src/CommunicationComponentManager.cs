using System;

namespace MessageCommunication
{
    /// <summary>
    /// Where the messages that reach the player go: UniReciever hands each received text (from the host window's
    /// WM_COPYDATA, or on Android through UnitySendMessage) to onRecieveMessage.
    /// </summary>
    public class CommunicationComponentManager
    {
        private static CommunicationComponentManager _instance;
        private static readonly object locker = new object();

        public static CommunicationComponentManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                            _instance = new CommunicationComponentManager();
                    }
                }
                return _instance;
            }
        }

        private CommunicationComponentManager()
        {
        }

        /// <summary>
        /// True (the default): UniReciever hooks the window itself (UnityWnd's Init) before it registers for messages;
        /// false when the host has hooked it already.
        /// </summary>
        public bool NeedInitMainHwnd = true;

        /// <summary>Called with each received message's text.</summary>
        public Action<string> onRecieveMessage;

        private AndroidCommunicator _defaultCommunicator;

        /// <summary>The communicator with the Android host (one for the program).</summary>
        public AndroidCommunicator GetDefaultCommunicator()
        {
            if (_defaultCommunicator == null)
                _defaultCommunicator = new AndroidCommunicator();
            return _defaultCommunicator;
        }
    }

    /// <summary>
    /// The player's link to its Android host app: messages from the host arrive through UnitySendMessage at
    /// UniReciever.RecieveAndroidMessage. The callers only hold it.
    /// </summary>
    public class AndroidCommunicator
    {
    }
}
