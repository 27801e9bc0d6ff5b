using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Frame-stepped coroutines of IEnumerator&lt;float&gt; (141, 051, 022), run by a hidden object's Update: each
    /// yielded value is the seconds to wait before the next step (WaitForOneFrame: the next frame). A tag names
    /// coroutines for KillCoroutines.
    /// </summary>
    public class Timing : MonoBehaviour
    {
        public const float WaitForOneFrame = 0f;

        private class Routine
        {
            public IEnumerator<float> enumerator;
            public string tag;
            public float resumeAt;
        }

        private static Timing s_Instance;
        private readonly List<Routine> _routines = new List<Routine>();

        private static Timing Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("Timing");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<Timing>();
                }
                return s_Instance;
            }
        }

        public static void RunCoroutine(IEnumerator<float> coroutine, string tag = null)
        {
            if (coroutine == null) return;
            Instance._routines.Add(new Routine { enumerator = coroutine, tag = tag, resumeAt = 0f });
        }

        /// <summary>Stops the coroutines run with this tag; returns how many.</summary>
        public static int KillCoroutines(string tag)
        {
            if (s_Instance == null) return 0;
            return s_Instance._routines.RemoveAll(r => r.tag != null && r.tag == tag);
        }

        private void Update()
        {
            var now = Time.time;
            foreach (var r in _routines.ToArray())
            {
                if (!_routines.Contains(r) || r.resumeAt > now) continue;
                bool more;
                try { more = r.enumerator.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); more = false; }
                if (!more) _routines.Remove(r);
                else r.resumeAt = now + Mathf.Max(0f, r.enumerator.Current);
            }
        }
    }
}
