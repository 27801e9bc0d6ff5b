using System.Collections;

namespace PriviZo.Common
{
    /// <summary>
    /// A coroutine run outside any component (the media items' delayed steps): the task of 084
    /// (NAssetsDatabase.Common.Task) under the name the media module uses.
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
