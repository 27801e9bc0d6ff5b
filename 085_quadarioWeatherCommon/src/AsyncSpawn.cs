using System;
using System.Collections.Generic;

namespace quadario.Weather.Common
{
    /// <summary>
    /// Starts all its steps at once and reports once for the whole set: success when every step has
    /// succeeded, or the first failure as soon as it arrives (later results are then ignored).
    /// </summary>
    public class AsyncSpawn
    {
        /// <summary>
        /// The number of steps added; it stays the same while and after they run.
        /// </summary>
        public int count { get { return _steps.Count; } }

        readonly List<AsyncQueueCallback> _steps = new List<AsyncQueueCallback>();
        Action<AsyncResult> _onComplete;

        public AsyncSpawn(Action<AsyncResult> completeCb)
        {
            _onComplete = completeCb;
        }

        public void Add(AsyncQueueCallback action)
        {
            _steps.Add(action);
        }

        /// <summary>
        /// An empty spawn reports success at once.
        /// </summary>
        public void Do()
        {
            int pending = _steps.Count;
            if (pending == 0)
            {
                Complete(AsyncResult.Success);
                return;
            }
            foreach (var step in _steps.ToArray())
            {
                step(result =>
                {
                    if (result == null || !result.IsSuccess)
                        Complete(result ?? AsyncResult.GetFailed("no result"));
                    else if (--pending == 0)
                        Complete(result);
                });
            }
        }

        void Complete(AsyncResult result)
        {
            var cb = _onComplete;
            _onComplete = null;
            cb?.Invoke(result);
        }
    }
}
