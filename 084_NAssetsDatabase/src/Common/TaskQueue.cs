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
            // A task starts here only when the list was empty before this add; otherwise the
            // Finished handler set in Run starts it after the ones ahead of it finish.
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

        private static void Run(TaskInfo taskInfo)
        {
            taskInfo.task = new Task(taskInfo.c, true);
            taskInfo.task.Finished += _ =>
            {
                // Only index 0 is ever started, so a finishing head is removed, and a head that
                // has not started yet (the next in line) is started.
                if (_listTask.Count > 0 && _listTask[0] == taskInfo)
                {
                    _listTask.RemoveAt(0);
                }
                if (_listTask.Count > 0 && _listTask[0].task == null)
                {
                    Run(_listTask[0]);
                }
            };
        }
    }
}
