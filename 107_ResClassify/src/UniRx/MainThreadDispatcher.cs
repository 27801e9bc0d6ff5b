// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: MainThreadDispatcher, the
// hidden behaviour that brings work from any thread onto the engine's frame loop and hosts the coroutines behind the
// frame-based observables (EveryUpdate, Timer, FromCoroutine...).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static readonly List<Action> s_Queue = new List<Action>();
        private static bool s_Hooked;
        private static MainThreadDispatcher s_Instance;

        /// <summary>Queues work (from any thread) to run on the frame loop when the current frame ends.</summary>
        internal static void Post(Action action)
        {
            bool hook;
            lock (s_Queue)
            {
                s_Queue.Add(action);
                hook = !s_Hooked;
                s_Hooked = true;
            }
            if (hook) PlayerLoopRunner.FrameEnded += Drain;
        }

        private static void Drain()
        {
            Action[] due;
            lock (s_Queue)
            {
                if (s_Queue.Count == 0) return;
                due = s_Queue.ToArray();
                s_Queue.Clear();
            }
            foreach (var action in due)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Runs a coroutine on the dispatcher's object (made on first use; call on the frame loop's thread).</summary>
        internal static Coroutine StartRoutine(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }

        internal static void StopRoutine(Coroutine coroutine)
        {
            if (s_Instance != null && coroutine != null) s_Instance.StopCoroutine(coroutine);
        }

        private static MainThreadDispatcher Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<MainThreadDispatcher>();
                }
                return s_Instance;
            }
        }
    }
}
