// Part of the Unity engine stand-in: coroutines started and stopped by the name of the behaviour's IEnumerator method.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour
    {
        readonly List<KeyValuePair<string, Coroutine>> m_NamedCoroutines = new List<KeyValuePair<string, Coroutine>>();

        /// <summary>Runs the behaviour's parameterless IEnumerator method of that name as a coroutine.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[0], null);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var co = StartCoroutine((IEnumerator)method.Invoke(this, null));
            if (co != null) m_NamedCoroutines.Add(new KeyValuePair<string, Coroutine>(methodName, co));
            return co;
        }

        /// <summary>Stops the coroutines started by that name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var pair in m_NamedCoroutines.ToArray())
            {
                if (pair.Key != methodName) continue;
                StopCoroutine(pair.Value);
                m_NamedCoroutines.Remove(pair);
            }
        }
    }
}
