/*
 * Runs queued tasks one at a time in the order they were added: the head of the list runs, and
 * each finish removes it and starts the next.
 */
using System;
using System.Collections.Generic;

namespace AudioFactory
{
    internal class LoaderQueue
    {
        /// <summary>
        /// While the list is non-empty, index 0 is the task that has been started.
        /// </summary>
        private static readonly List<Task> ListTask = new List<Task>();

        public static Task Add(Task task)
        {
            ListTask.Add(task);
            // Only a task added to an empty queue starts here; later tasks wait for OnFinish.
            if (ListTask.Count == 1)
            {
                Run(ListTask[0]);
            }
            return task;
        }

        public static void Remove(Task task)
        {
            // The running head task is removed by OnFinish when it finishes.
            if (ListTask.IndexOf(task) > 0)
                ListTask.Remove(task);
        }

        private static void OnFinish(bool manual)
        {
            // A finish signal that arrives with an empty queue is ignored.
            if (ListTask.Count <= 0) return;
            ListTask.RemoveAt(0);

            if (ListTask.Count > 0)
            {
                Run(ListTask[0]);
            }
        }

        private static void Run(Task task)
        {
            // This task's finish pops the head and starts whichever task is next.
            task.Finished += OnFinish;
            task.Start();
        }
    }
}
