using System;
using System.Collections.Generic;
using UnityEngine;

namespace DallaVio
{
    /// <summary>
    /// The queue of container notifications (VLabEventFilter.cs tells why): filters and container components queue
    /// their callbacks from the engine's threads, and a "ContainerNotifyMgr" object runs them in order in its Update
    /// on the main thread, dropping those of a container destroyed in the meantime.
    /// </summary>
    internal class ContainerNotifyMgr : MonoBehaviour
    {
        private static readonly object queueLock = new object();
        private static readonly List<QueueAction> queue = new List<QueueAction>();
        private static ContainerNotifyMgr instance;

        /// <summary>Creates the object that runs the queue, once; call it on the main thread.</summary>
        public static void Init()
        {
            if (instance != null)
                return;
            var go = new GameObject("ContainerNotifyMgr");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<ContainerNotifyMgr>();
        }

        public static void EnQueueOnMainThread(Action action, ContainerPara containerPara)
        {
            EnQueueOnMainThread(new QueueAction(containerPara, action));
        }

        public static void EnQueueOnMainThread(QueueAction queueAction)
        {
            lock (queueLock)
                queue.Add(queueAction);
        }

        private void Update()
        {
            QueueAction[] actions;
            lock (queueLock)
            {
                if (queue.Count == 0)
                    return;
                actions = queue.ToArray();
                queue.Clear();
            }
            foreach (var queueAction in actions)
            {
                if (queueAction.action == null || (queueAction.containerPara != null && queueAction.containerPara.isDestroy))
                    continue;
                try
                {
                    queueAction.action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }
    }
}
