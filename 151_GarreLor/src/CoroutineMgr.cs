/*
 * Gives code that is not a MonoBehaviour a static way to start and stop coroutines, all running on
 * one lazily created host component that survives scene loads.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GarreLor
{
    public class CoroutineMgr : MonoBehaviour
    {
        public static MonoBehaviour Instance
        {
            get
            {
                // The first access creates the host GameObject and component, and
                // DontDestroyOnLoad keeps it and its running coroutines alive across scene
                // changes. If Unity destroys it, the overloaded null check is true and a new one
                // is made.
                if (coroutineManager == null)
                {
                    coroutineManager = new GameObject("ResFactoryCoroutineMgr").AddComponent<CoroutineMgr>();
                    UnityEngine.Object.DontDestroyOnLoad(coroutineManager);
                }
                return coroutineManager;
            }
        }

        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }

        public static Coroutine StartCoroutine(string methodName)
        {
            return Instance.StartCoroutine(methodName);
        }

        public static Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }

        public static void StopCoroutine(string methodName)
        {
            Instance.StopCoroutine(methodName);
        }

        public static void StopCoroutine(IEnumerator routine)
        {
            Instance.StopCoroutine(routine);
        }

        public static void StopCoroutine(Coroutine routine)
        {
            Instance.StopCoroutine(routine);
        }

        private static CoroutineMgr coroutineManager;
    }
}
