using System;
using System.Collections;
using UnityEngine;

namespace PostProcessing.Common
{
    /// <summary>
    /// Runs coroutines and deferred work for code that is no MonoBehaviour, on one hidden object kept
    /// across scenes (made again if it was destroyed).
    /// </summary>
    public class CoroutineHelper : MonoBehaviour
    {
        static CoroutineHelper _instance;

        public static CoroutineHelper Instance
        {
            get
            {
                if (!_instance)
                {
                    var go = new GameObject("CoroutineHelper");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<CoroutineHelper>();
                }
                return _instance;
            }
        }

        public static Coroutine Start(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }

        /// <summary>Calls action on the next frame.</summary>
        public void Invoke(Action action)
        {
            StartCoroutine(NextFrame(action));
        }

        static IEnumerator NextFrame(Action action)
        {
            yield return null;
            action();
        }

        /// <summary>
        /// Calls action from the next frame on, every frame (interval 0) or every interval seconds,
        /// until it returns true.
        /// </summary>
        public void Repeate(Func<bool> action, float interval)
        {
            StartCoroutine(Repeat(action, interval));
        }

        static IEnumerator Repeat(Func<bool> action, float interval)
        {
            while (true)
            {
                if (interval > 0) yield return new WaitForSeconds(interval);
                else yield return null;
                if (action()) yield break;
            }
        }
    }
}
