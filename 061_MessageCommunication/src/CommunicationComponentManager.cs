using System;

namespace MessageCommunication
{
    /// <summary>
    /// The messaging component's shared state: where received texts go (onRecieveMessage, set by the host; UniReciever
    /// passes each text to it), whether UniReciever must find and hook the main window first, and the default
    /// Android communicator (141's UIFactory asks for it).
    /// </summary>
    public class CommunicationComponentManager
    {
        private static CommunicationComponentManager _instance;
        public static CommunicationComponentManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CommunicationComponentManager();
                }
                return _instance;
            }
        }

        public Action<string> onRecieveMessage;

        public bool NeedInitMainHwnd = true;

        private AndroidCommunicator _defaultCommunicator;

        public AndroidCommunicator GetDefaultCommunicator()
        {
            if (_defaultCommunicator == null)
            {
                _defaultCommunicator = new AndroidCommunicator();
            }
            return _defaultCommunicator;
        }
    }
}
