using System;
using Autofac;
using Common;

namespace EBookPlugin.Scripts.EBookUI
{
    /// <summary>
    /// The reader as the host of the 3dp controls it shows (146's video player in DlgVideo takes the host's IRuntime
    /// when it wakes): the reader only plays them, so its runtime is in Play mode.
    /// </summary>
    [Register(ServiceType = typeof(IRuntime), Singleton = true)]
    public class ReaderRuntime : IRuntime
    {
        private RuntimeMode _mode = RuntimeMode.Play;

        public event Action<RuntimeMode> RuntimeContextChangedEvent;

        public RuntimeMode Mode
        {
            get { return _mode; }
            set
            {
                if (_mode == value) return;
                _mode = value;
                if (RuntimeContextChangedEvent != null) RuntimeContextChangedEvent(value);
            }
        }
    }
}
