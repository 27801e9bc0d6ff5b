using System.Collections;
using UnityEngine;

namespace ResourceComponent
{
    /// <summary>
    /// A coroutine run for the resource component, which has no behaviour of its own: it runs on a hidden
    /// DontDestroyOnLoad object.
    /// </summary>
    public class ResTask
    {
        private readonly IEnumerator _routine;

        public ResTask(IEnumerator routine, bool autoStart = true)
        {
            _routine = routine;
            if (autoStart)
            {
                Start();
            }
        }

        public void Start()
        {
            ResTaskRunner.Instance.StartCoroutine(_routine);
        }

        private class ResTaskRunner : MonoBehaviour
        {
            private static ResTaskRunner s_Instance;

            public static ResTaskRunner Instance
            {
                get
                {
                    if (s_Instance == null)
                    {
                        s_Instance = new GameObject("ResTaskRunner").AddComponent<ResTaskRunner>();
                        DontDestroyOnLoad(s_Instance.gameObject);
                    }
                    return s_Instance;
                }
            }
        }
    }
}
