using System.Collections;
using UnityEngine;

namespace PriviZo.Network
{
    /// <summary>
    /// A coroutine of the network layer, run on the layer's own hidden runner object so that it goes on across scenes.
    /// The HTTP exchange itself runs on BestHTTP's worker thread (runOnNewthread); the coroutine follows it frame by frame.
    /// </summary>
    public class NetworkTask
    {
        private class Runner : MonoBehaviour { }

        private static Runner s_Runner;
        private Coroutine _coroutine;
        private bool _stopped;

        public bool Running { get; private set; }

        public static NetworkTask CreateTask(IEnumerator routine, bool runOnNewthread = false)
        {
            var task = new NetworkTask();
            if (s_Runner == null)
            {
                var go = new GameObject("PriviZo.NetworkTask");
                Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<Runner>();
            }
            task.Running = true;
            task._coroutine = s_Runner.StartCoroutine(task.Wrap(routine));
            return task;
        }

        private IEnumerator Wrap(IEnumerator routine)
        {
            while (!_stopped && routine.MoveNext())
            {
                yield return routine.Current;
            }
            Running = false;
        }

        public void Stop()
        {
            _stopped = true;
            Running = false;
            if (_coroutine != null && s_Runner != null)
            {
                s_Runner.StopCoroutine(_coroutine);
            }
        }
    }
}
