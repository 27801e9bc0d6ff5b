/*
 * Runs queued steps in order, like a continuation queue, but each step hands an AsyncResult to its
 * continuation. Do(result) advances only while results succeed. The first failure goes straight to
 * the completion callback, and the remaining steps stay queued. When the queue empties, the
 * completion callback receives the last successful result.
 */
using System;
using System.Collections.Generic;

namespace quadario.Weather.Common
{
    public class AsyncSequence
    {
        public int count { get { return _queue.Count; } }
        Action<AsyncResult> _onComplete;
        Queue<AsyncQueueCallback> _queue = new Queue<AsyncQueueCallback>();

        public AsyncSequence()
        {
            // A no-op completion, so finishing or failing without a callback does nothing.
            _onComplete = (cb) => { };
        }
        public AsyncSequence(Action<AsyncResult> completeCb)
        {
            _onComplete = completeCb;
        }
        public void Add(AsyncQueueCallback action)
        {
            _queue.Enqueue(action);
        }
        public void Add(IEnumerable<AsyncQueueCallback> actions)
        {
            foreach (var ab in actions)
            {
                _queue.Enqueue(ab);
            }
        }
        public void Add(Action action)
        {
            _queue.Enqueue((cb) =>
            {
                action?.Invoke();
                cb?.Invoke(AsyncResult.Success);
            });
        }

        public void Add(AsyncSequence aq)
        {
            while (aq != null && aq._queue.Count > 0)
            {
                _queue.Enqueue(aq._queue.Dequeue());
            }
            // Reports Success for the merged sequence, since this step is reached only after every
            // earlier step succeeded.
            _queue.Enqueue((cb) =>
            {
                var r = AsyncResult.Success;
                aq?._onComplete?.Invoke(r);
                cb?.Invoke(r);
            });
        }

        public void Do()
        {
            Do(AsyncResult.Success);
        }

        public void Do(AsyncResult result)
        {
            // result must not be null, because IsSuccess is read directly.
            if (result.IsSuccess)
            {
                AsyncQueueCallback action = null;
                while (_queue.Count > 0 && action == null)
                    action = _queue.Dequeue();
                if (action != null)
                {
                    // Passing Do as the continuation lets each step's result decide whether the
                    // next one runs.
                    action(Do);
                }
                else
                    _onComplete?.Invoke(result);
            }
            else
                _onComplete?.Invoke(result);
        }

        public void Break()
        {
            _queue.Clear();
            _onComplete = null;
        }
    }
}
