// Stand-in for the "Loom" main-thread dispatcher script (no namespace; no registry serves it), written from 012's
// calls: Initialize makes a hidden "Loom" object; QueueOnMainThread queues an action from any thread, and the
// queued actions run in order in that object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
    private static readonly object s_Lock = new object();
    private static readonly List<Action> s_Queue = new List<Action>();
    private static Loom s_Instance;

    /// <summary>Creates the dispatcher object once; call it from the main thread.</summary>
    public static void Initialize()
    {
        if (s_Instance != null) return;
        var go = new GameObject("Loom");
        DontDestroyOnLoad(go);
        s_Instance = go.AddComponent<Loom>();
    }

    /// <summary>Queues action to run on the main thread in the next Update.</summary>
    public static void QueueOnMainThread(Action action)
    {
        if (action == null) return;
        lock (s_Lock) s_Queue.Add(action);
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
