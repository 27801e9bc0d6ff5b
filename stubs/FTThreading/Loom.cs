// Stand-in for FTThreading's Loom (a threading helper library no registry serves), written from 121_SmashPlayer's
// calls: worker threads post actions that run on the main thread, in order, in the Update of a hidden "Loom" object.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace FTThreading
{
    public class Loom : MonoBehaviour
    {
        private static readonly object s_Lock = new object();
        private static readonly List<Action> s_Queue = new List<Action>();
        private static Loom s_Instance;
        private static Thread s_MainThread;

        /// <summary>Creates the dispatcher object; call it from the main thread before posting.</summary>
        public static void Initialize()
        {
            if (s_Instance != null) return;
            s_MainThread = Thread.CurrentThread;
            var go = new GameObject("Loom");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<Loom>();
        }

        /// <summary>Runs action on the main thread: queued for the next Update when queued is true or the caller is another thread, else at once.</summary>
        public static void PostToUnity(Action action, bool queued)
        {
            if (action == null) return;
            if (!queued && Thread.CurrentThread == s_MainThread) { action(); return; }
            lock (s_Lock) s_Queue.Add(action);
        }

        /// <summary>As PostToUnity(Action, bool), handing state to the action.</summary>
        public static void PostToUnity(Action<object> action, object state, bool queued)
        {
            if (action == null) return;
            PostToUnity(() => action(state), queued);
        }

        private void Update()
        {
            Action[] actions;
            lock (s_Lock)
            {
                if (s_Queue.Count == 0) return;
                actions = s_Queue.ToArray();
                s_Queue.Clear();
            }
            foreach (var action in actions)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private void OnDestroy()
        {
            if (s_Instance == this) s_Instance = null;
        }
    }
}
