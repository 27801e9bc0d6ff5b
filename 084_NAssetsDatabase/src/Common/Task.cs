/*
 * Thin wrapper over a TaskManager.TaskState that runs an IEnumerator as a coroutine. State queries
 * and control calls are forwarded to the wrapped state, and its Finished notification is re-raised
 * through this object's Finished event together with the manual flag.
 */
using System.Collections;
using UnityEngine;

namespace NAssetsDatabase.Common
{
    public class Task
    {
        public delegate void FinishedHandler(bool manual);

        private TaskManager.TaskState _task;

        public event FinishedHandler Finished;

        public Task(IEnumerator routine, bool autoStart = true)
        {
            // The handler is attached before any start, so a routine that finishes immediately
            // still raises Finished.
            _task = TaskManager.CreateTask(routine);
            _task.Finished += TaskFinished;
            // With the default autoStart of true, construction starts the routine; pass false and
            // call Start later.
            if (autoStart)
            {
                Start();
            }
        }

        public static Task CreateTask(IEnumerator routine, bool autoStart = true)
        {
            return new Task(routine, autoStart);
        }

        public bool Running => _task.Running;

        public bool Paused => _task.Paused;

        public Coroutine Coroutine => _task.Coroutine;

        public void Start()
        {
            _task.Start();
        }

        public void Stop()
        {
            _task.Stop();
        }

        public void Pause()
        {
            _task.Pause();
        }

        public void Unpause()
        {
            _task.Unpause();
        }

        private void TaskFinished(bool manual)
        {
            Finished?.Invoke(manual);
        }
    }
}
