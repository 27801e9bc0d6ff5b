using System;
using System.Collections;
using System.Collections.Generic;

namespace NAssetsDatabase.Common
{
    /// <summary>
    /// Runs coroutines one at a time in the order they were added; the queue is static, so all
    /// callers share one sequence.
    /// </summary>
    public class TaskQueue
    {
        private static List<TaskInfo> _listTask = new List<TaskInfo>();
        
        public class TaskInfo
        {
            public IEnumerator c;
           
            public Task task;
        }

        public static TaskInfo Add(IEnumerator c)
        {
            var taskInfo = new TaskInfo();
            taskInfo.c = c;
            _listTask.Add(taskInfo);
            // A task starts here only when the list was empty before this add; otherwise OnFinish
            // starts it after the ones ahead of it finish.
            if (_listTask.Count == 1)
            {
                Run(_listTask[0]);
            }
            return taskInfo;
        }

        public static void Remove(TaskInfo taskInfo)
        {
            // Removing the head does not stop its running task; whatever is next in line starts
            // once that task finishes.
            if (_listTask.Contains(taskInfo))
            {
                _listTask.Remove(taskInfo);
            }
        }

        public static void AbortAll()
        {
            if (_listTask.Count > 0)
            {
                // Only the head has a started task; the rest were never run, so clearing them is
                // enough.
                _listTask[0].task?.Stop();
            }
            _listTask.Clear();
        }

        private static void OnFinish(bool manual)
        {
            if (_listTask.Count > 0)
            {
                // Index 0 is always the running task, so finishing removes it and starts the next
                // one.
                _listTask.RemoveAt(0);
                
                if (_listTask.Count > 0)
                {
                    Run(_listTask[0]);
                }
            }
        }

        private static void Run(TaskInfo taskInfo)
        {
            taskInfo.task = new Task(taskInfo.c, true);
            taskInfo.task.Finished += manual =>
            {
                if (_listTask.Count == 0)
                {
                    return;
                }
                if (_listTask[0] == taskInfo)
                {
                    OnFinish(manual);
                }
                else if (_listTask[0].task == null)
                {
                    Run(_listTask[0]);
                }
            };
        }
    }
}
