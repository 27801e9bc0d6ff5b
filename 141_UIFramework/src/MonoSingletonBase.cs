/*
 * Gives each MonoBehaviour subclass T a lazily found singleton. The first Instance read searches
 * loaded objects for components of T and adopts the single match. When there is no match, it
 * creates a GameObject carrying T. Later reads return the cached reference without searching.
 */
using UnityEngine;

namespace UIFramework
{
    public class MonoSingletonBase<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static object _singletonLock = new object();

        private static T _instance;

        public static T Instance
        {
            get
            {
                // Unity's overloaded equality makes a destroyed instance compare equal to null, so
                // a destroyed singleton triggers a fresh lookup.
                if (_instance == null)
                {
                    lock (_singletonLock)
                    {
                        var instances = FindObjectsOfType(typeof(T)) as T[];

                        // With duplicates present, null is returned and nothing is cached, so
                        // every later read repeats the search. The warning is only logged in the
                        // editor.
                        if (instances.Length > 1)
                        {
                            if (Application.isEditor)
                                Debug.LogWarning(
                                    "MonoSingleton<T>.Instance: Only 1 singleton instance can exist in the scene. Null will be returned.");
                            return null;
                        }
                        if (instances.Length == 0)
                        {
                            // The new object is named after T, for example "(singleton)
                            // UIFramework.SomeManager".
                            var go = new GameObject();
                            _instance = go.AddComponent<T>();
                            go.name = "(singleton) " + typeof(T);
                        }
                        else _instance = instances[0];
                    }
                }

                return _instance;
            }
        }
    }
}
