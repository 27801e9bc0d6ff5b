/*
 * Maps task IDs to DownLoadTaskIDs records through the lazily created Instance, with no locking
 * around the dictionary. Adding keeps the first record for an ID, updating only replaces records
 * that already exist, lookups return null for unknown IDs, and deleting an unknown ID logs an
 * error instead of throwing.
 */
using System.Collections.Generic;

namespace GarreLor
{
    class TaskIDMgr
    {
        private Dictionary<string, DownLoadTaskIDs> GetPreTaskIDs;
        private static TaskIDMgr instance;


        public TaskIDMgr()
        {
            GetPreTaskIDs = new Dictionary<string, DownLoadTaskIDs>();
        }

        public static TaskIDMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TaskIDMgr();
                }
                return instance;
            }
        }

        public void AddTask(string taskID, DownLoadTaskIDs task)
        {
            // A duplicate ID is ignored, so the earlier record stays in place.
            if (!GetPreTaskIDs.ContainsKey(taskID))
                GetPreTaskIDs.Add(taskID, task);
        }

        public void UpdateTask(string taskID, DownLoadTaskIDs task)
        {
            // An unknown ID is not added here, so AddTask must be called first.
            if (GetPreTaskIDs.ContainsKey(taskID))
                GetPreTaskIDs[taskID] = task;
        }

        public void Clear()
        {
            GetPreTaskIDs.Clear();
        }

        public DownLoadTaskIDs FindTask(string taskID)
        {
            if (GetPreTaskIDs.ContainsKey(taskID))
            {
                return GetPreTaskIDs[taskID];
            }

            return null;

        }

        public void DeleteTaskID(string taskID)
        {
            if (GetPreTaskIDs.ContainsKey(taskID))
            {
                GetPreTaskIDs.Remove(taskID);
                return;
            }
            MyDebug.Log("没有找到指定的任务 " + taskID, LogType.ERROR);
        }

    }
}
