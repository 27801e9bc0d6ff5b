using System.Collections;

namespace TempAPPCommon
{
    /// <summary>A coroutine run outside any component (requests, heartbeats): the task of 084 (NAssetsDatabase.Common.Task) under the app's name.</summary>
    public class Task : NAssetsDatabase.Common.Task
    {
        public Task(IEnumerator routine, bool autoStart = true) : base(routine, autoStart)
        {
        }

        public static new Task CreateTask(IEnumerator routine, bool autoStart = true)
        {
            return new Task(routine, autoStart);
        }
    }
}
