using System.Collections;

namespace Common
{
    /// <summary>A coroutine run outside any component (the inspector's task); CreateTask makes one.</summary>
    public class Task : Inspector.Common.Task
    {
        public Task(IEnumerator routine, bool autoStart = true) : base(routine, autoStart)
        {
        }

        public static Task CreateTask(IEnumerator routine, bool autoStart = true)
        {
            return new Task(routine, autoStart);
        }
    }
}
