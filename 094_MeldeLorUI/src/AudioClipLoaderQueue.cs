/*
 * Runs tasks strictly one at a time, in the order they were added. A single static list is shared
 * by all callers: index 0 holds the running task and the rest wait behind it. Each task's Finished
 * event drops the head and starts the next one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace MeldeLor.UI
{
    class AudioClipLoaderQueue
    {
		static readonly List<TaskManager.Task> ListTask = new List<TaskManager.Task>();

        static public TaskManager.Task Add(TaskManager.Task task)
        {
            ListTask.Add(task);
            // A count of one means nothing was running before this task, so it starts at once;
            // otherwise it waits until earlier tasks finish.
            if (ListTask.Count == 1)
            {
                Run(ListTask[0]);
            }
            return task;
        }
        static public void Remove(TaskManager.Task task)
        {
            if(ListTask.Contains(task))
            {
                ListTask.Remove(task);
            }
        }

        static private void OnFinish(bool manual)
        {
            if (ListTask.Count > 0)
            {
                ListTask.RemoveAt(0);
                if (ListTask.Count > 0)
                {
                    Run(ListTask[0]);
                }
            }
        }
        static private void Run(TaskManager.Task task)
        {
            task.Finished += OnFinish;
            task.Start();
        }
    }
}
