using System;
using System.Collections.Generic;

namespace AnimalEditor.Common
{
    /// <summary>
    /// Runs steps one after another; each step gets the continuation and calls it with its result.
    /// A failed result ends the run; the last result goes to the completion callback.
    /// </summary>
    public class AsyncSequence
    {
        public int count { get { return _queue.Count; } }
        Action<AsyncResult> _onComplete;
        readonly Queue<AsyncQueueCallback> _queue = new Queue<AsyncQueueCallback>();

        public AsyncSequence() : this(null) { }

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
            if (result == null) result = AsyncResult.GetFailed("no result");
            if (result.IsSuccess)
            {
                AsyncQueueCallback action = null;
                while (_queue.Count > 0 && action == null)
                    action = _queue.Dequeue();
                if (action != null)
                {
                    action(Do);
                    return;
                }
            }
            var cb = _onComplete;
            _onComplete = null;
            cb?.Invoke(result);
        }

        /// <summary>
        /// Drops the steps not yet started and the completion callback, then calls onBreak.
        /// </summary>
        public void Break(Action onBreak = null)
        {
            _queue.Clear();
            _onComplete = null;
            onBreak?.Invoke();
        }
    }

    /// <summary>
    /// Starts all steps at once; completes when every one has succeeded, or at the first failure.
    /// </summary>
    public class AsyncSpawn
    {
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

    /// <summary>
    /// A sequence of steps each carrying an info object and a progress; the host lists the tasks,
    /// runs them in order (Do) and reads each task's progress.
    /// </summary>
    public class AsyncTaskSequence<T>
    {
        public class AsyncTask
        {
            public T TaskInfo { get; private set; }
            public float ProgressValue { get; private set; }
            public bool Done { get; internal set; }
            internal Action<Action<AsyncResult>> Step;

            internal AsyncTask(Action<Action<AsyncResult>> step, T info)
            {
                Step = step;
                TaskInfo = info;
            }

            /// <summary>Reports the task's progress (0..1).</summary>
            public void Progress(float p)
            {
                ProgressValue = p;
            }
        }

        readonly List<AsyncTask> _tasks = new List<AsyncTask>();
        Action<AsyncResult> _onComplete;
        int _next;

        public AsyncTaskSequence(Action<AsyncResult> completeCb)
        {
            _onComplete = completeCb;
        }

        public IList<AsyncTask> Tasks { get { return _tasks; } }

        public AsyncTask Add(Action<Action<AsyncResult>> step, T info)
        {
            var task = new AsyncTask(step, info);
            _tasks.Add(task);
            return task;
        }

        public void Do()
        {
            Next(AsyncResult.Success);
        }

        void Next(AsyncResult result)
        {
            if (result == null) result = AsyncResult.GetFailed("no result");
            if (result.IsSuccess && _next < _tasks.Count)
            {
                var task = _tasks[_next++];
                task.Step(r =>
                {
                    task.Done = r;
                    if (r) task.Progress(1f);
                    Next(r);
                });
                return;
            }
            var cb = _onComplete;
            _onComplete = null;
            cb?.Invoke(result);
        }

        public void Break()
        {
            _next = _tasks.Count;
            _onComplete = null;
        }
    }
}
