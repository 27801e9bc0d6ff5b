using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GarreLor
{
    /// <summary>
    /// Queues work from any thread and runs it one task per UpdateWork call on whichever thread
    /// calls that.
    /// </summary>
    public class MainThreadTaskManager
    {

        //The function that controll the Editor Wake and Sleep 
        public delegate void ControllMainUpdate();
        ControllMainUpdate WakeUpUpdate;
        ControllMainUpdate SleepUpdate;

        /// <summary>
        /// Lazy creation is unguarded, so the first Instance access should happen on one thread
        /// before others add tasks.
        /// </summary>
        private static MainThreadTaskManager m_Instance = null;
        static public MainThreadTaskManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new MainThreadTaskManager();
                }
                return m_Instance;
            }
        }

        private Queue<IEditorTask> m_TaskQueue;

        private object m_TaskQueueLock;

        public MainThreadTaskManager()
        {
            m_TaskQueue = new Queue<IEditorTask>();
            m_TaskQueueLock = new object();
        }

        /// <summary>
        /// Add a task to the main thread ready for Dotask
        /// </summary>
        /// <param name="task"></param>
        public void AddTask(EditorTask.DoEditorTask task)
        {
            // Only the enqueue is locked; the wake callback runs outside the lock so it cannot
            // block other producers.
            lock (m_TaskQueueLock)
            {
                m_TaskQueue.Enqueue(new EditorTask(task));
            }
            // Nothing in the shown code assigns WakeUpUpdate or SleepUpdate, so both stay null and
            // are skipped.
            if (WakeUpUpdate != null)
            {
                WakeUpUpdate();
            }
        }

        /// <summary>
        /// Pop a task from Queue befor DoTask 
        /// </summary>
        /// <returns></returns>
        private IEditorTask PushTask()
        {
            IEditorTask task = null;
            // Dequeue and the count check share the lock so a concurrent AddTask cannot slip
            // between them.
            lock (m_TaskQueueLock)
            {
                if (m_TaskQueue.Count != 0)
                {
                    task = m_TaskQueue.Dequeue();
                }
            }
            return task;
        }

        /// <summary>
        /// DoEditorTask DoSomthing That Needs the main Thread
        /// </summary>
        void DoTask()
        {
            IEditorTask task = PushTask();
            // An empty queue signals sleep instead of running anything; each call runs at most one
            // task.
            if (task == null)
            {
                if (SleepUpdate != null)
                {
                    SleepUpdate();
                }

                return;
            }

            // The task runs outside the lock, so it may itself call AddTask without deadlocking.
            task.DoTask();
        }

        /// <summary>
        /// TriggerMainThread
        /// </summary>
        public void UpdateWork()
        {
            // Always works on the singleton, not on this object, even if this instance was built
            // directly.
            Instance.DoTask();
        }

    }
}
