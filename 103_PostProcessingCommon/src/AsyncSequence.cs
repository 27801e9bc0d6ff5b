using System;
using System.Collections.Generic;

namespace PostProcessing.Common
{
    /// <summary>
    /// Runs queued steps one after another: each step gets a callback to call with its result; a
    /// failure ends the run and goes to the completion callback, as does the last success.
    /// </summary>
    public class AsyncSequence
    {
        readonly Action<AsyncResult> _onComplete;
        readonly Queue<AsyncQueueCallback> _queue = new Queue<AsyncQueueCallback>();

        public AsyncSequence(Action<AsyncResult> completeCb)
        {
            _onComplete = completeCb;
        }

        public void Add(AsyncQueueCallback action)
        {
            _queue.Enqueue(action);
        }

        public void Do()
        {
            Do(AsyncResult.Success);
        }

        void Do(AsyncResult result)
        {
            if (result && _queue.Count > 0)
            {
                _queue.Dequeue()(Do);
                return;
            }
            if (_onComplete != null)
                _onComplete(result);
        }
    }
}
