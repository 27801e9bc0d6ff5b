using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Coroutine helpers of the AI-assistant parts: Unity coroutines run on a hidden object (RunMyCoroutine), and
    /// Timing coroutines that call an action after some frames or seconds (WaitFrame, WaitTime).
    /// </summary>
    public class MyCoroutine : MonoBehaviour
    {
        private static MyCoroutine s_Instance;

        public static MyCoroutine Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("MyCoroutine");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<MyCoroutine>();
                }
                return s_Instance;
            }
        }

        public Coroutine RunMyCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public IEnumerator<float> WaitFrame(int frames, System.Action action)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return Timing.WaitForOneFrame;
            }
            if (action != null) action();
        }

        public IEnumerator<float> WaitTime(float seconds, System.Action action)
        {
            yield return seconds;
            if (action != null) action();
        }
    }
}
