// Stand-in for FTThreading (a threading helper library no registry serves), written from 121_SmashPlayer's calls:
// BaseThread runs its Main on a background thread of its own; Stop asks it to end and waits until it has.
using System.Threading;

namespace FTThreading
{
    public abstract class BaseThread
    {
        private Thread m_Thread;
        private volatile bool m_StopRequested;

        public string id { get; private set; }

        /// <summary>Set by Stop; Main is expected to look at it and return.</summary>
        protected bool stopRequested { get { return m_StopRequested; } }

        public bool isRunning { get { var t = m_Thread; return t != null && t.IsAlive; } }

        protected BaseThread(string id)
        {
            this.id = id;
        }

        protected abstract void Main();

        /// <summary>Starts Main on a new background thread (a running one is stopped first).</summary>
        public void Run()
        {
            Stop();
            m_StopRequested = false;
            m_Thread = new Thread(Main) { IsBackground = true, Name = id };
            m_Thread.Start();
        }

        /// <summary>Asks Main to end and waits for it (unless called from that thread).</summary>
        public void Stop()
        {
            var thread = m_Thread;
            if (thread == null) return;
            m_StopRequested = true;
            if (thread != Thread.CurrentThread) thread.Join();
            m_Thread = null;
        }
    }
}
