using System;
using System.Collections;
using UnityEngine;

namespace WeatherModule
{
    /// <summary>
    /// Runs repeated work on the frame loop for code that is no MonoBehaviour: one hidden object kept
    /// across scenes (made again if it was destroyed) runs the coroutines.
    /// </summary>
    public class CoroutineHelper : MonoBehaviour
    {
        /// <summary>A running repetition; Break stops it before its next call.</summary>
        public interface ICoroutine
        {
            void Break();
        }

        class Repetition : ICoroutine
        {
            public bool broken;
            public void Break() { broken = true; }
        }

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

        /// <summary>
        /// Calls action from the next frame on, every frame (interval 0) or every interval seconds,
        /// until it returns true or the repetition is broken.
        /// </summary>
        public ICoroutine Repeate(Func<bool> action, float interval)
        {
            var repetition = new Repetition();
            StartCoroutine(Repeat(action, interval, repetition));
            return repetition;
        }

        static IEnumerator Repeat(Func<bool> action, float interval, Repetition repetition)
        {
            while (true)
            {
                if (interval > 0) yield return new WaitForSeconds(interval);
                else yield return null;
                if (repetition.broken || action()) yield break;
            }
        }
    }
}
