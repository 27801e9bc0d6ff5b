// Stand-in for the BestHTTP library, written from its callers: HTTPManager, which hands finished requests back to
// the main thread. Requests run on worker threads; their callbacks run on the engine stand-in's frame loop, at the
// end of the next frame, as the library delivers them from its update behaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly List<Action> s_Pending = new List<Action>();
        private static bool s_Hooked;

        /// <summary>Makes the manager ready to deliver callbacks (Send does it too).</summary>
        public static void Setup()
        {
            lock (s_Pending)
            {
                if (s_Hooked) return;
                s_Hooked = true;
            }
            PlayerLoopRunner.FrameEnded += Deliver;
        }

        /// <summary>Queues work from a worker thread for the main thread.</summary>
        internal static void Post(Action action)
        {
            lock (s_Pending) s_Pending.Add(action);
        }

        private static void Deliver()
        {
            Action[] due;
            lock (s_Pending)
            {
                if (s_Pending.Count == 0) return;
                due = s_Pending.ToArray();
                s_Pending.Clear();
            }
            foreach (var action in due)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
