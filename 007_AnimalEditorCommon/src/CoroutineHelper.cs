using System;
using System.Collections;
using UnityEngine;

namespace AnimalEditor.Common
{
    /// <summary>
    /// Runs coroutines and frame-loop work for code that is no MonoBehaviour: one hidden object kept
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

        /// <summary>Starts routine on the helper object.</summary>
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
            action?.Invoke();
        }

        /// <summary>
        /// Calls action from the next frame on, every frame (interval 0) or every interval seconds,
        /// until it returns true.
        /// </summary>
        public Coroutine Repeate(Func<bool> action, float interval)
        {
            return StartCoroutine(Repeat(action, interval));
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

    /// <summary>
    /// Measures how long a named piece of work takes: made at its start, Over() at its end logs it.
    /// </summary>
    public class TimeSince
    {
        readonly string _name;
        readonly System.Diagnostics.Stopwatch _watch = System.Diagnostics.Stopwatch.StartNew();

        public TimeSince(string name)
        {
            _name = name;
        }

        public double Over()
        {
            _watch.Stop();
            Debug.Log(string.Format("{0}: {1} ms", _name, _watch.ElapsedMilliseconds));
            return _watch.Elapsed.TotalMilliseconds;
        }
    }

    /// <summary>
    /// What an IAssetManager hands back for a load: the asset (text, bundle object, texture...), its
    /// resource id, and whether this load added a new reference to it in the cache.
    /// </summary>
    public class LoadAssetInfo
    {
        public object Asset;
        public string ResId;
        public bool ReferenceIsNew;
    }
}
