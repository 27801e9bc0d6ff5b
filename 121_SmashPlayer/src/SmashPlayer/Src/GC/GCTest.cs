/*
 * Test harness: on start it subscribes empty handlers to both Unity log callbacks, logs a marker
 * and starts a GCThread whose Main logs one line. It also holds an ObjectPool of empty GCItem
 * objects.
 */
using FTThreading;
using SmashPlayer.Src.Pool;
using System;
using UnityEngine;

namespace SmashPlayer.Src.GC
{
    public class GCThread : BaseThread
    {
        public GCThread()
            : base("GC_Test")
        {
        }
        protected override void Main()
        {
            Debug.Log("xxxxxxxxxxxxxxxxxxx");
        }
    }

    public class GCTest : MonoBehaviour
    {
        ObjectPool<GCItem> gcItemPool = new ObjectPool<GCItem>(null, null);
        class GCItem
        {
        }
        void Start()
        {
            Application.logMessageReceived += logMessageReceived;
            // The threaded callback can be raised from worker threads, which includes the
            // GCThread's log call.
            Application.logMessageReceivedThreaded += logMessageReceivedThreaded;
            Debug.Log("=======");

            var t = new GCThread();
            t.Run();
        }
        void logMessageReceived(string condition, string stackTrace, LogType type)
        {
        }

        void logMessageReceivedThreaded(string condition, string stackTrace, LogType type)
        {
        }

        void Update()
        {
        }
    }
}
