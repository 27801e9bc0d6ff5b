using System.Collections.Generic;
using UnityEngine;

namespace VoxTerrainLogic
{
    /// <summary>The editor's message hub: the UI listens for a message, the logic notifies it with its arguments.</summary>
    public class NotifyCenter
    {
        private static NotifyCenter _instance;
        public static NotifyCenter Instance() { return _instance ?? (_instance = new NotifyCenter()); }

        private readonly Dictionary<EM_NotifyMessage, IObserver> observers = new Dictionary<EM_NotifyMessage, IObserver>();

        public void AddEventListener(EM_NotifyMessage message, IObserver observer)
        {
            IObserver existing;
            observers[message] = observers.TryGetValue(message, out existing) ? existing + observer : observer;
        }

        /// <summary>Calls every listener of the message; a listener whose object was destroyed is dropped.</summary>
        public void Notify(EM_NotifyMessage message, params object[] objs)
        {
            IObserver observer;
            if (!observers.TryGetValue(message, out observer) || observer == null) return;
            foreach (IObserver one in observer.GetInvocationList())
            {
                var target = one.Target as Object;
                if (!ReferenceEquals(target, null) && !target)
                {
                    observers[message] -= one;
                    continue;
                }
                one(objs);
            }
        }
    }

    /// <summary>A scene object that runs the editor logic's coroutines (the logic classes are no MonoBehaviours).</summary>
    public class CoroutineSingleton : MonoBehaviour
    {
        private static CoroutineSingleton _instance;
        public static CoroutineSingleton Instance
        {
            get
            {
                if (!_instance) _instance = new GameObject("CoroutineSingleton").AddComponent<CoroutineSingleton>();
                return _instance;
            }
        }
    }
}
