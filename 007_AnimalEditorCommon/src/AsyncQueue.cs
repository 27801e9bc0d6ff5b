/*
 * Runs a series of steps one after another, where each step may finish later. Every step receives
 * a continuation. Do dequeues the next step and hands itself over as that continuation, so the
 * next step starts only when the current one calls it. When the queue runs dry, the completion
 * callback from the constructor fires. Break empties the queue and drops that callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AnimalEditor.Common
{
    public class AsyncQueue
    {
        private Queue<Action<Action>> _queue = new Queue<Action<Action>>();
        private Action _onComplete;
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
            // Moves every pending step out of the other queue, leaving it empty. It then adds a
            // step that fires the other queue's completion callback before continuing.
            while (aq != null && aq._queue.Count > 0)
            {
                _queue.Enqueue(aq._queue.Dequeue());
            }
            _queue.Enqueue(cb =>
            {
                if (aq != null && aq._onComplete != null)
                {
                    aq._onComplete();
                }
                if (cb != null)
                {
                    cb();
                }
            });
        }

        public void Add(IEnumerable<Action<Action>> actions)
        {
            foreach (Action<Action> action in actions)
            {
                _queue.Enqueue(action);
            }
        }

        public void Add(Action action)
        {
            // Wraps a plain action as a step that runs it and then continues at once.
            _queue.Enqueue(cb =>
            {
                if (action != null)
                {
                    action();
                }
                if (cb != null)
                {
                    cb();
                }
            });
        }

        public void Add(IEnumerable<Action> actions)
        {
            foreach (Action action in actions)
            {
                Action act = action;
                _queue.Enqueue(cb =>
                {
                    if (act != null)
                    {
                        act();
                    }
                    if (cb != null)
                    {
                        cb();
                    }
                });
            }
        }

        public void Do()
        {
            Action<Action> a = null;
            // Null entries are skipped; if only nulls remain, the queue counts as finished.
            while (_queue.Count > 0 && a == null)
            {
                a = _queue.Dequeue();
            }
            if (a != null)
            {
                // When steps call back synchronously, each one nests another Do call on the stack.
                a(Do);
            }
            else if (_onComplete != null)
            {
                _onComplete();
            }
        }

        public void Break()
        {
            _queue.Clear();
            _onComplete = null;
        }
    }
}
