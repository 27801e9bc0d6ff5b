// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: the operators (Select,
// Where, SelectMany, First, Do..., ContinueWith, Buffer, Throttle) and the thread hops SubscribeOn / ObserveOn,
// SubscribeOnMainThread / ObserveOnMainThread.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<T> AsObservable<T>(this IObservable<T> source)
        {
            // Wraps the source, so callers get a new observable rather than the source object
            // itself; subscribing passes straight through.
            return Create<T>(source.Subscribe);
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return Create<TR>(o => source.Subscribe(v =>
            {
                TR r;
                // A throwing selector becomes OnError and that value is dropped. OnNext sits
                // outside the try, so the subscriber's own exception is not turned into OnError.
                try { r = selector(v); }
                catch (Exception e) { o.OnError(e); return; }
                o.OnNext(r);
            }, o.OnError, o.OnCompleted));
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Create<T>(o => source.Subscribe(v =>
            {
                bool pass;
                // Same rule as Select: only the predicate is guarded, and a false result simply
                // skips the value.
                try { pass = predicate(v); }
                catch (Exception e) { o.OnError(e); return; }
                if (pass) o.OnNext(v);
            }, o.OnError, o.OnCompleted));
        }

        /// <summary>Each value's observable, merged; completes when the source and every inner one have completed.</summary>
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return SelectMany(source, selector, (v, r) => r);
        }

        public static IObservable<TR> SelectMany<T, TC, TR>(this IObservable<T> source, Func<T, IObservable<TC>> collectionSelector, Func<T, TC, TR> resultSelector)
        {
            return Create<TR>(o =>
            {
                var gate = new object();
                var group = new CompositeDisposable();
                // Starts at 1 for the outer source. Each inner adds one, and every completion
                // subtracts one. With an outer and two inners the count goes 1, 2, 3, then
                // completions bring it to 2, 1, 0, and only 0 completes the result.
                int active = 1;
                Action done = () =>
                {
                    bool last;
                    lock (gate) last = --active == 0;
                    if (last) o.OnCompleted();
                };
                var outer = new SingleAssignmentDisposable();
                group.Add(outer);
                outer.Disposable = source.Subscribe(v =>
                {
                    IObservable<TC> inner;
                    try { inner = collectionSelector(v); }
                    catch (Exception e) { o.OnError(e); return; }
                    // Counted before subscribing, so an inner that completes during Subscribe
                    // cannot bring the count to 0 while the outer is still running.
                    lock (gate) active++;
                    var innerSubscription = new SingleAssignmentDisposable();
                    // Added to the group before the subscription exists, so disposing the result
                    // also ends inner streams that are still running.
                    group.Add(innerSubscription);
                    innerSubscription.Disposable = inner.Subscribe(c =>
                    {
                        TR r;
                        try { r = resultSelector(v, c); }
                        catch (Exception e) { o.OnError(e); return; }
                        o.OnNext(r);
                    }, o.OnError, done);
                }, o.OnError, done);
                return group;
            });
        }

        /// <summary>For each value, a result for each element of the collection it selects (048's ResApi.Init).</summary>
        public static IObservable<TR> SelectMany<T, TC, TR>(this IObservable<T> source, Func<T, IEnumerable<TC>> collectionSelector, Func<T, TC, TR> resultSelector)
        {
            return Create<TR>(o => source.Subscribe(v =>
            {
                // Results are built first, so if the selector or the enumeration throws midway,
                // nothing from this value is sent, only OnError.
                var results = new List<TR>();
                try
                {
                    foreach (var c in collectionSelector(v)) results.Add(resultSelector(v, c));
                }
                catch (Exception e)
                {
                    o.OnError(e);
                    return;
                }
                foreach (var r in results) o.OnNext(r);
            }, o.OnError, o.OnCompleted));
        }

        /// <summary>Runs the coroutine after each value (Unit when it ends).</summary>
        public static IObservable<Unit> SelectMany<T>(this IObservable<T> source, Func<IEnumerator> coroutine)
        {
            // Each value starts a fresh coroutine, and the result completes only after the source
            // and every coroutine started this way have ended.
            return SelectMany(source, _ => FromCoroutine(coroutine));
        }

        /// <summary>The first value, then completion; an error if the source completes with none.</summary>
        public static IObservable<T> First<T>(this IObservable<T> source)
        {
            return First(source, _ => true);
        }

        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Create<T>(o => source.Subscribe(v =>
            {
                bool pass;
                try { pass = predicate(v); }
                catch (Exception e) { o.OnError(e); return; }
                // Values that fail the predicate are skipped, so with a predicate, "sequence is
                // empty" also means that no value matched.
                if (!pass) return;
                o.OnNext(v);
                o.OnCompleted();
            }, o.OnError, () => o.OnError(new InvalidOperationException("sequence is empty"))));
        }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            // onNext runs before the value is passed on and is not guarded, so its exception
            // propagates to whoever delivered the value.
            return Create<T>(o => source.Subscribe(v => { onNext(v); o.OnNext(v); }, o.OnError, o.OnCompleted));
        }

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted)
        {
            // The action runs only on completion, not on error, and before the subscriber hears of
            // completion.
            return Create<T>(o => source.Subscribe(o.OnNext, o.OnError, () => { onCompleted(); o.OnCompleted(); }));
        }

        /// <summary>onCancel runs when the subscription is disposed before the source ends.</summary>
        public static IObservable<T> DoOnCancel<T>(this IObservable<T> source, Action onCancel)
        {
            return Create<T>(o =>
            {
                // Set on error or completion, so disposing afterwards does not count as a cancel.
                bool ended = false;
                var subscription = source.Subscribe(o.OnNext,
                    e => { ended = true; o.OnError(e); },
                    () => { ended = true; o.OnCompleted(); });
                return Disposable.Create(() =>
                {
                    // onCancel runs before the source subscription is disposed.
                    if (!ended) onCancel();
                    subscription.Dispose();
                });
            });
        }

        /// <summary>When the source completes after a value, the other observable follows; with no value, completion.</summary>
        public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, IObservable<TR> other)
        {
            return Create<TR>(o =>
            {
                var next = new SerialDisposable();
                bool any = false;
                // Source values are only noted and never passed on: a source that gives 5 and then
                // completes leads to other's values, not to 5.
                next.Disposable = source.Subscribe(_ => any = true, o.OnError, () =>
                {
                    // Assigning the SerialDisposable disposes the finished source subscription and
                    // holds other's, so disposing the result ends whichever one is active.
                    if (any) next.Disposable = other.Subscribe(o);
                    else o.OnCompleted();
                });
                return next;
            });
        }

        /// <summary>The values gathered between two notifications of the boundary.</summary>
        public static IObservable<IList<T>> Buffer<T, TBoundary>(this IObservable<T> source, IObservable<TBoundary> boundary)
        {
            return Create<IList<T>>(o =>
            {
                var gate = new object();
                var list = new List<T>();
                var group = new CompositeDisposable();
                Func<List<T>> take = () =>
                {
                    lock (gate)
                    {
                        // Swapped under the lock, so a value that arrives while a batch is being
                        // sent goes into the next batch.
                        var taken = list;
                        list = new List<T>();
                        return taken;
                    }
                };
                // On source completion the last batch is sent even when it is empty, and
                // completion follows.
                group.Add(source.Subscribe(v => { lock (gate) list.Add(v); }, o.OnError, () => { o.OnNext(take()); o.OnCompleted(); }));
                // Each boundary notification emits a batch, possibly empty: values 1 and 2
                // followed by a tick give [1, 2], and a second tick with nothing in between gives
                // []. Completion of the boundary is ignored.
                group.Add(boundary.Subscribe(_ => o.OnNext(take()), o.OnError, () => { }));
                return group;
            });
        }

        /// <summary>A value once dueTime (game time) has passed without another one.</summary>
        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Create<T>(o =>
            {
                var pending = new SerialDisposable();
                var subscription = source.Subscribe(v =>
                {
                    // Each value replaces the pending delivery, and the SerialDisposable disposes
                    // the earlier one. With dueTime 0.5 s, values at 0 s and 0.3 s send only the
                    // second value, at 0.8 s.
                    pending.Disposable = Scheduler.MainThread.Schedule(dueTime, () => o.OnNext(v));
                }, o.OnError, o.OnCompleted);
                // Disposing drops a pending value as well as the source subscription.
                return Disposable.Create(() => { pending.Dispose(); subscription.Dispose(); });
            });
        }

        /// <summary>Subscribes to the source through the scheduler (on a pool thread, on the frame loop...).</summary>
        public static IObservable<T> SubscribeOn<T>(this IObservable<T> source, IScheduler scheduler)
        {
            return Create<T>(o =>
            {
                var inner = new SingleAssignmentDisposable();
                // No subscription exists until the scheduler runs this. Disposing first cancels
                // the scheduled work, and inner is disposed as well in case it already ran.
                var scheduled = scheduler.Schedule(() => inner.Disposable = source.Subscribe(o));
                return Disposable.Create(() => { scheduled.Dispose(); inner.Dispose(); });
            });
        }

        /// <summary>Delivers each notification through the scheduler, in order.</summary>
        public static IObservable<T> ObserveOn<T>(this IObservable<T> source, IScheduler scheduler)
        {
            return Create<T>(o =>
            {
                // Checked inside each scheduled action, so notifications already queued when the
                // result is disposed are dropped rather than delivered.
                var cancel = new BooleanFlag();
                var subscription = source.Subscribe(
                    v => scheduler.Schedule(() => { if (!cancel.Set) o.OnNext(v); }),
                    e => scheduler.Schedule(() => { if (!cancel.Set) o.OnError(e); }),
                    () => scheduler.Schedule(() => { if (!cancel.Set) o.OnCompleted(); }));
                return Disposable.Create(() => { cancel.Set = true; subscription.Dispose(); });
            });
        }

        public static IObservable<T> SubscribeOnMainThread<T>(this IObservable<T> source)
        {
            return SubscribeOn(source, Scheduler.MainThread);
        }

        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return ObserveOn(source, Scheduler.MainThread);
        }

        private sealed class BooleanFlag
        {
            /// <summary>
            /// Volatile, so a flag set by the disposing thread is seen by the scheduler thread that
            /// runs the queued actions.
            /// </summary>
            public volatile bool Set;
        }
    }
}
