using System.Collections;

namespace AudioFactory
{
    /// <summary>
    /// A coroutine run outside any component (the loader queue, the loading animation, the slider's hover): the
    /// task of 084 (NAssetsDatabase.Common.Task) under the name the part uses.
    /// </summary>
    internal class Task : NAssetsDatabase.Common.Task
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
