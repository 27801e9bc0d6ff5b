using System;

namespace VoiceComponent
{
    /// <summary>An outside program run through the ProcessPlugin: started by path, name and arguments, and closed.</summary>
    public class BaseShell
    {
        /// <summary>The started process (0: none).</summary>
        protected UInt32 _processID;

        public virtual void Start(string path, string name, string args)
        {
            _processID = ExternalExePlugin.CreateProcess(path, name, args);
        }

        public virtual void Close()
        {
            if (_processID == 0) return;
            ExternalExePlugin.CloseProcess(_processID, IntPtr.Zero);
            _processID = 0;
        }
    }
}
