// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: the Observable factories
// (Create, Start, Timer, Interval, EveryUpdate, NextFrame, FromCoroutine...). Timed and frame-based ones run on the
// engine's frame loop through MainThreadDispatcher, in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static partial class Observable
    {
        /// <summary>
        /// subscribe runs at each Subscribe with the observer; what it returns cancels that subscription. The observer
        /// it gets ignores anything after its first OnError or OnCompleted, which also ends the subscription.
        /// </summary>
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return new AnonymousObservable<T>(subscribe, false);
        }

        /// <summary>As Create; an exception thrown by an observer's OnNext also ends the subscription.</summary>
        public static IObservable<T> CreateSafe<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return new AnonymousObservable<T>(subscribe, true);
        }

        /// <summary>Runs action on a pool thread at each Subscribe; then Unit and completion (or its exception).</summary>
        public static IObservable<Unit> Start(Action action)
        {
            return Start(() => { action(); return Unit.Default; });
        }

        public static IObservable<T> Start<T>(Func<T> function)
        {
            return Create<T>(observer => Scheduler.ThreadPool.Schedule(() =>
            {
                T result;
                try { result = function(); }
                catch (Exception e)
                {
                    observer.OnError(e);
                    return;
                }
                observer.OnNext(result);
                observer.OnCompleted();
            }));
        }

        /// <summary>Runs the coroutine on the frame loop; Unit and completion when it ends. Disposing stops it.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return FromFrames<Unit>(observer => Wrap(coroutine(), observer));
        }

        private static IEnumerator Wrap(IEnumerator coroutine, IObserver<Unit> observer)
        {
            yield return coroutine;
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        /// <summary>The frame count after each Update, for ever.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return FromFrames<long>(observer => EveryFrame(observer, null));
        }

        /// <summary>The frame count at each frame's end, for ever.</summary>
        public static IObservable<long> EveryEndOfFrame()
        {
            return FromFrames<long>(observer => EveryFrame(observer, new WaitForEndOfFrame()));
        }

        private static IEnumerator EveryFrame(IObserver<long> observer, YieldInstruction wait)
        {
            long count = 0;
            while (true)
            {
                yield return wait;
                observer.OnNext(count++);
            }
        }

        /// <summary>0 once dueTime (game time) has passed, then completion.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return FromFrames<long>(observer => Timed(observer, dueTime, null));
        }

        /// <summary>0, 1, 2... each period (game time).</summary>
        public static IObservable<long> Interval(TimeSpan period)
        {
            return FromFrames<long>(observer => Timed(observer, period, period));
        }

        private static IEnumerator Timed(IObserver<long> observer, TimeSpan dueTime, TimeSpan? period)
        {
            long count = 0;
            float due = Time.time + (float)dueTime.TotalSeconds;
            while (true)
            {
                while (Time.time < due) yield return null;
                observer.OnNext(count++);
                if (period == null) break;
                due += (float)period.Value.TotalSeconds;
                yield return null;
            }
            observer.OnCompleted();
        }

        /// <summary>0 after dueFrameCount frames, then completion.</summary>
        public static IObservable<long> TimerFrame(int dueFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return FromFrames<long>(observer => Frames(observer, dueFrameCount, frameCountType, 0L));
        }

        /// <summary>Unit at the next frame, then completion.</summary>
        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update)
        {
            return FromFrames<Unit>(observer => Frames(observer, 1, frameCountType, Unit.Default));
        }

        private static IEnumerator Frames<T>(IObserver<T> observer, int frames, FrameCountType type, T value)
        {
            for (int i = 0; i < frames; i++) yield return Wait(type);
            observer.OnNext(value);
            observer.OnCompleted();
        }

        internal static YieldInstruction Wait(FrameCountType type)
        {
            switch (type)
            {
                case FrameCountType.FixedUpdate: return new WaitForFixedUpdate();
                case FrameCountType.EndOfFrame: return new WaitForEndOfFrame();
                default: return null;
            }
        }

        /// <summary>An observable whose work is a coroutine on the dispatcher, started at Subscribe and stopped at Dispose.</summary>
        internal static IObservable<T> FromFrames<T>(Func<IObserver<T>, IEnumerator> routine)
        {
            return Create<T>(observer =>
            {
                var coroutine = MainThreadDispatcher.StartRoutine(routine(observer));
                return Disposable.Create(() => MainThreadDispatcher.StopRoutine(coroutine));
            });
        }

        /// <summary>Unit and completion once every source has completed (at once when there is none).</summary>
        public static IObservable<Unit> WhenAll(this IEnumerable<IObservable<Unit>> sources)
        {
            return Create<Unit>(observer =>
            {
                var list = new List<IObservable<Unit>>(sources);
                var group = new CompositeDisposable();
                int left = list.Count;
                var gate = new object();
                if (left == 0)
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    return group;
                }
                foreach (var source in list)
                {
                    group.Add(source.Subscribe(_ => { }, observer.OnError, () =>
                    {
                        bool last;
                        lock (gate) last = --left == 0;
                        if (!last) return;
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }));
                }
                return group;
            });
        }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> _subscribe;
        private readonly bool _safe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe, bool safe)
        {
            _subscribe = subscribe;
            _safe = safe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = new SingleAssignmentDisposable();
            var sink = new AutoDetachObserver(observer, subscription, _safe);
            subscription.Disposable = _subscribe(sink) ?? Disposable.Empty;
            return subscription;
        }

        /// <summary>Passes notifications on until the first OnError or OnCompleted, which also ends the subscription.</summary>
        private sealed class AutoDetachObserver : IObserver<T>
        {
            private readonly IObserver<T> _observer;
            private readonly IDisposable _subscription;
            private readonly bool _safe;
            private int _stopped;

            public AutoDetachObserver(IObserver<T> observer, IDisposable subscription, bool safe)
            {
                _observer = observer;
                _subscription = subscription;
                _safe = safe;
            }

            public void OnNext(T value)
            {
                if (_stopped != 0) return;
                if (!_safe)
                {
                    _observer.OnNext(value);
                    return;
                }
                try { _observer.OnNext(value); }
                catch
                {
                    _stopped = 1;
                    _subscription.Dispose();
                    throw;
                }
            }

            public void OnError(Exception error)
            {
                if (System.Threading.Interlocked.Exchange(ref _stopped, 1) != 0) return;
                try { _observer.OnError(error); }
                finally { _subscription.Dispose(); }
            }

            public void OnCompleted()
            {
                if (System.Threading.Interlocked.Exchange(ref _stopped, 1) != 0) return;
                try { _observer.OnCompleted(); }
                finally { _subscription.Dispose(); }
            }
        }
    }
}
