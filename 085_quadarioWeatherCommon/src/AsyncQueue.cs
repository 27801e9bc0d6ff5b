/*
 * Runs queued steps one after another, where each step receives a continuation that it must call
 * before the next step can start. When the queue runs dry, the completion callback fires. Steps
 * can be added in three forms: as continuation-taking delegates, as plain actions wrapped to
 * continue right after running, or by taking over the steps of another queue. Break empties the
 * queue and drops the completion callback, so nothing more runs.
 */
using System;
using System.Collections.Generic;

namespace quadario.Weather.Common
{
    public class AsyncQueue
    {
        public int count { get { return _queue.Count; } }
        Action _onComplete;
        Queue<Action<Action>> _queue = new Queue<Action<Action>>();

        public AsyncQueue(Action completeCb = null)
        {
            _onComplete = completeCb;
        }
        public void Add(Action<Action> action)
        {
            _queue.Enqueue(action);
        }
        public void Add(AsyncQueue aq)
        {
            // Moves every step out of aq, leaving it empty, then appends a step that fires aq's
            // own completion before continuing; if aq is null only the continuing step is added.
            while (aq != null && aq._queue.Count > 0)
            {
                _queue.Enqueue(aq._queue.Dequeue());
            }
            _queue.Enqueue((cb) =>
            {
                aq?._onComplete?.Invoke();
                cb?.Invoke();
            });
        }
        public void Add(IEnumerable<Action<Action>> actions)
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
                cb?.Invoke();
            });
        }
        public void Add(IEnumerable<Action> actions)
        {
            foreach (var action in actions)
            {
                _queue.Enqueue((cb) =>
                {
                    action?.Invoke();
                    cb?.Invoke();
                });
            }
        }
        public void Do()
        {
            Action<Action> action = null;
            // Null entries are skipped, so an empty queue and a queue of nulls both end in
            // completion.
            while (_queue.Count > 0 && action == null)
                action = _queue.Dequeue();
            if (action != null)
            {
                // Do is the continuation, so a step that calls it synchronously re-enters Do
                // before returning.
                action(Do);
            }
            else
                _onComplete?.Invoke();

        }
        public void Break()
        {
            _queue.Clear();
            _onComplete = null;
        }
    }
}
