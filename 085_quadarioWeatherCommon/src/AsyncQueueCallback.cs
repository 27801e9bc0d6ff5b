using System;

namespace quadario.Weather.Common
{
    /// <summary>
    /// One step of an AsyncSequence or AsyncSpawn: it does its work and calls the callback once with
    /// its result.
    /// </summary>
    public delegate void AsyncQueueCallback(Action<AsyncResult> callback);
}
