/*
 * Keeps one shared registry of running download tasks, keyed by string ID and reached through the
 * lazily created Instance. Adding, looking up, checking, deleting and the stop-all pass all lock
 * one shared object around the dictionary. Stopping a task removes its entry and then aborts its
 * csDownloadRequest.
 */
using System.Collections.Generic;

namespace GarreLor
{
    public class DownloadTaskMgr
    {
        private static DownloadTaskMgr instance;
        private Dictionary<string, DownloadTask> dicTask;

        public static DownloadTaskMgr Instance
        {
            get
            {

                if (instance == null)
                {
                    instance = new DownloadTaskMgr();
                }
                return instance;
            }
        }


        /// <summary>
        /// Guards every access to dicTask. A C# lock is reentrant, so StopAllDownloadTask can call
        /// FindDownloadTask while it already holds this lock.
        /// </summary>
        object locker = new object();

        public DownloadTaskMgr()
        {
            dicTask = new Dictionary<string, DownloadTask>();
        }

        public void AddDownloadTask(string id, DownloadTask task)
        {
            lock (locker)
            {
                // Dictionary.Add throws ArgumentException when the ID is already registered, so an
                // ID must be deleted before it can be added again.
                dicTask.Add(id, task);
            }
        }

        public DownloadTask FindDownloadTask(string taskID)
        {
            DownloadTask task = null;
            // A null or empty ID returns null without taking the lock.
            if (!string.IsNullOrEmpty(taskID))
            {
                lock (locker)
                {
                    dicTask.TryGetValue(taskID, out task);
                }
            }
            return task;
        }

        public bool CheckDownloadTask(string taskID)
        {
            lock (locker)
            {
                if (dicTask.ContainsKey(taskID))
                {
                    return true;
                }
            }
            return false;
        }

        public void StopDownloadTask(string taskID)
        {
            DownloadTask task = FindDownloadTask(taskID);
            if (task == null) return;
            // The entry is removed before the abort, so lookups made after this point no longer
            // find the task.
            DelDownloadTask(taskID);
            task.csDownloadRequest.Abort();
        }

        public void StopAllDownloadTask()
        {
            lock (locker)
            {
                if (dicTask != null)
                {
                    List<string> keys = new List<string>(dicTask.Keys);
                    foreach (string item in keys)
                    {
                        FindDownloadTask(item).csDownloadRequest.Abort();
                    }
                }
                // The entries are cleared only after the loop has called Abort on each registered
                // request.
                dicTask.Clear();
            }
        }

        public void DelDownloadTask(string taskID)
        {
            lock (locker)
            {
                if (dicTask.ContainsKey(taskID))
                {
                    dicTask.Remove(taskID);
                }
            }
        }
    }
}
