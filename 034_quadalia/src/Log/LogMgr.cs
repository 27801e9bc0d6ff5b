/*
 * Routes debug and error messages to callbacks the host supplies through SetLogAction. Until it is
 * called, or for a callback passed as null, messages of that kind are dropped. One lazily created
 * instance is shared by all callers.
 */
using System;
using quadalia.Util;

namespace quadalia.Log
{
    public class LogMgr
    {
        private Action<string> _logAction;
        private Action<string> _errorAction;
        static LogMgr _instance;

        public void SetLogAction(Action<string> logAction, Action<string> errorAction)
        {
            _logAction = logAction;
            _errorAction = errorAction;
        }

        public static LogMgr Instance
        {
			get
            {
                if (_instance == null)
                {
                    _instance = new LogMgr();
                }
                return _instance;
            }
        }


        internal void DebugLog(string log)
        {
            if (_logAction != null)
            {
                _logAction.Invoke(log);
            }
        }

        internal void DebugError(string error)
        {
            
            if (_errorAction != null)
            {
                _errorAction.Invoke(error);
            }
        }
    }
}
