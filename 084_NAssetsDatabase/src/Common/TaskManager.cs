using System.Collections;
using UnityEngine;

namespace NAssetsDatabase.Common
{
    /// <summary>
    /// Runs the coroutines of Task on one hidden behaviour, made on first use (and again if the scene lost it).
    /// </summary>
    internal class TaskManager : MonoBehaviour
    {
        private static TaskManager _runner;

        public static TaskState CreateTask(IEnumerator coroutine)
        {
            if (_runner == null)
            {
                var go = new GameObject("TaskManager") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                _runner = go.AddComponent<TaskManager>();
            }
            return new TaskState(coroutine);
        }

        /// <summary>
        /// One coroutine: started, paused and stopped from outside; Finished tells whether it ended by Stop (manual) or
        /// by running out.
        /// </summary>
        public class TaskState
        {
            public delegate void FinishedHandler(bool manual);

            private readonly IEnumerator _coroutine;
            private bool _stopped;

            public event FinishedHandler Finished;

            public bool Running { get; private set; }

            public bool Paused { get; private set; }

            public Coroutine Coroutine { get; private set; }

            public TaskState(IEnumerator coroutine)
            {
                _coroutine = coroutine;
            }

            public void Start()
            {
                Running = true;
                Coroutine = _runner.StartCoroutine(CallWrapper());
            }

            public void Stop()
            {
                _stopped = true;
                Running = false;
            }

            public void Pause()
            {
                Paused = true;
            }

            public void Unpause()
            {
                Paused = false;
            }

            /// <summary>Steps the coroutine while running, yielding what it yields, so the engine waits on it.</summary>
            private IEnumerator CallWrapper()
            {
                while (Running)
                {
                    if (Paused)
                        yield return null;
                    else if (_coroutine != null && _coroutine.MoveNext())
                        yield return _coroutine.Current;
                    else
                        Running = false;
                }
                Finished?.Invoke(_stopped);
            }
        }
    }
}
