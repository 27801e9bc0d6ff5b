using System;
using System.Collections.Generic;
using UnityEngine;

namespace AudioFactory
{
    /// <summary>
    /// Calls the registered actions (each proxy's progress and end check) every FixedUpdate, from one hidden object
    /// made on first use; Instance is null once the application quits.
    /// </summary>
    internal class AudioUpdater : MonoBehaviour
    {
        private static AudioUpdater _instance;
        private static bool _quitting;
        private readonly List<Action> _actions = new List<Action>();

        public static AudioUpdater Instance
        {
            get
            {
                if (_instance == null && !_quitting)
                {
                    var go = new GameObject("AudioUpdater") { hideFlags = HideFlags.HideAndDontSave };
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<AudioUpdater>();
                }
                return _instance;
            }
        }

        public void Add(Action action)
        {
            if (!_actions.Contains(action))
                _actions.Add(action);
        }

        public void Remove(Action action)
        {
            _actions.Remove(action);
        }

        private void FixedUpdate()
        {
            // A copy, so an action may remove itself (or add another) while the list runs.
            foreach (var action in _actions.ToArray())
            {
                action();
            }
        }

        private void OnApplicationQuit()
        {
            _quitting = true;
        }
    }
}
