using System.Collections;

namespace TaskManager
{
    /// <summary>
    /// The coroutine task under the name other parts use (TaskManager.Task); the logic is NAssetsDatabase.Common.Task.
    /// </summary>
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
