// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: Scheduler.ThreadPool (work on
// a pool thread), Scheduler.MainThread (work on the engine's frame loop, timed in game time) and Scheduler.Immediate.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Each Schedule returns a handle whose Dispose cancels work not yet started, where the
    /// scheduler allows it.
    /// </summary>
    public interface IScheduler
    {
        DateTimeOffset Now { get; }
        IDisposable Schedule(Action action);
        IDisposable Schedule(TimeSpan dueTime, Action action);
    }

    public static class Scheduler
    {
        public static readonly IScheduler Immediate = new ImmediateScheduler();
        public static readonly IScheduler ThreadPool = new ThreadPoolScheduler();
        public static readonly IScheduler MainThread = new MainThreadScheduler();

        /// <summary>
        /// Wall-clock UTC; every scheduler's Now uses it, even the main thread's, whose timed work
        /// waits in game time.
        /// </summary>
        public static DateTimeOffset Now { get { return DateTimeOffset.UtcNow; } }

        private sealed class ImmediateScheduler : IScheduler
        {
            public DateTimeOffset Now { get { return Scheduler.Now; } }

            /// <summary>
            /// Runs on the caller's thread before returning, so nothing is left to cancel.
            /// </summary>
            public IDisposable Schedule(Action action)
            {
                action();
                return Disposable.Empty;
            }

            public IDisposable Schedule(TimeSpan dueTime, Action action)
            {
                // A positive due time blocks the calling thread that long.
                if (dueTime > TimeSpan.Zero) System.Threading.Thread.Sleep(dueTime);
                action();
                return Disposable.Empty;
            }
        }

        /// <summary>Pool threads; an exception in the work is logged, as the engine logs one of any other thread.</summary>
        private sealed class ThreadPoolScheduler : IScheduler
        {
            public DateTimeOffset Now { get { return Scheduler.Now; } }

            public IDisposable Schedule(Action action)
            {
                // Disposing the returned flag before Run starts skips the action; work already
                // running is not stopped.
                var cancel = new CancelFlag();
                System.Threading.ThreadPool.QueueUserWorkItem(_ => Run(cancel, action));
                return cancel;
            }

            public IDisposable Schedule(TimeSpan dueTime, Action action)
            {
                var cancel = new CancelFlag();
                Timer timer = null;
                // Negative due times clamp to 0 ms, and the Timeout.Infinite period makes the
                // timer fire once.
                timer = new Timer(_ => { timer.Dispose(); Run(cancel, action); }, null,
                    (long)Math.Max(0, dueTime.TotalMilliseconds), Timeout.Infinite);
                return cancel;
            }

            private static void Run(CancelFlag cancel, Action action)
            {
                if (cancel.IsDisposed) return;
                // Catching keeps the exception from escaping the pool callback.
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>The frame loop: work runs when the current frame ends; timed work waits in game time (Time.time).</summary>
        private sealed class MainThreadScheduler : IScheduler
        {
            public DateTimeOffset Now { get { return Scheduler.Now; } }

            public IDisposable Schedule(Action action)
            {
                var cancel = new CancelFlag();
                // The flag is read when the dispatcher runs the posted work, so disposing before
                // then drops it.
                MainThreadDispatcher.Post(() => { if (!cancel.IsDisposed) action(); });
                return cancel;
            }

            public IDisposable Schedule(TimeSpan dueTime, Action action)
            {
                var cancel = new CancelFlag();
                // Posting first starts the coroutine on the main thread, where Time.time may be
                // read.
                MainThreadDispatcher.Post(() =>
                {
                    if (!cancel.IsDisposed) MainThreadDispatcher.StartRoutine(Delay(dueTime, cancel, action));
                });
                return cancel;
            }

            private static IEnumerator Delay(TimeSpan dueTime, CancelFlag cancel, Action action)
            {
                // The due time is fixed when the coroutine starts: Time.time 12.0 plus 1.5 s gives
                // 13.5, and the loop yields a frame at a time until then. While Time.time stands
                // still, as at time scale 0, it keeps waiting.
                float due = Time.time + (float)dueTime.TotalSeconds;
                while (Time.time < due && !cancel.IsDisposed) yield return null;
                if (!cancel.IsDisposed) action();
            }
        }

        private sealed class CancelFlag : ICancelable
        {
            /// <summary>
            /// volatile so that a Dispose on one thread is seen by the check on a pool thread or
            /// the frame loop.
            /// </summary>
            private volatile bool _disposed;
            public bool IsDisposed { get { return _disposed; } }
            public void Dispose() { _disposed = true; }
        }
    }
}
