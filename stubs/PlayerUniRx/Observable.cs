// Stand-in for UniRx as the player shell embeds it (namespace Player.UniRx): the frame streams 101 subscribes to
// (EveryUpdate, EveryFixedUpdate with the frame count, OnceApplicationQuit, Timer) on a hidden runner object, and
// Subscribe with an action; disposing the subscription stops it, and all end with the runner. Compiled into 101.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player.UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public interface IObservable<T>
    {
        /// <summary>
        /// Takes an action directly here; in UniRx, IObservable&lt;T&gt;.Subscribe takes an
        /// IObserver&lt;T&gt;, and the overload that takes an action is an extension method.
        /// </summary>
        IDisposable Subscribe(Action<T> onNext);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(onNext);
        }
    }

    public static class Observable
    {
        public static IObservable<long> EveryUpdate() { return new FrameStream<long>(Runner.Updates, n => n, false); }
        public static IObservable<long> EveryFixedUpdate() { return new FrameStream<long>(Runner.FixedUpdates, n => n, false); }
        public static IObservable<Unit> OnceApplicationQuit() { return new FrameStream<Unit>(Runner.Quits, n => Unit.Default, true); }

        /// <summary>One value (0) once the time has passed (frame time).</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new TimerStream(dueTime);
        }

        sealed class FrameStream<T> : IObservable<T>
        {
            readonly List<Action<long>> _list;
            readonly Func<long, T> _map;
            readonly bool _once;
            public FrameStream(List<Action<long>> list, Func<long, T> map, bool once) { _list = list; _map = map; _once = once; }

            public IDisposable Subscribe(Action<T> onNext)
            {
                Runner.Ensure();
                Action<long> handler = null;
                handler = n =>
                {
                    if (_once) _list.Remove(handler);
                    onNext(_map(n));
                };
                _list.Add(handler);
                return new Subscription(() => _list.Remove(handler));
            }
        }

        sealed class TimerStream : IObservable<long>
        {
            readonly TimeSpan _due;
            public TimerStream(TimeSpan due) { _due = due; }

            public IDisposable Subscribe(Action<long> onNext)
            {
                Runner.Ensure();
                float at = Time.realtimeSinceStartup + (float)_due.TotalSeconds;
                Action<long> handler = null;
                handler = n =>
                {
                    if (Time.realtimeSinceStartup < at) return;
                    Runner.Updates.Remove(handler);
                    // No completion follows the one value here, unlike UniRx's Timer, which
                    // completes after emitting it.
                    onNext(0);
                };
                Runner.Updates.Add(handler);
                return new Subscription(() => Runner.Updates.Remove(handler));
            }
        }

        sealed class Subscription : IDisposable
        {
            Action _dispose;
            public Subscription(Action dispose) { _dispose = dispose; }
            public void Dispose() { if (_dispose != null) _dispose(); _dispose = null; }
        }

        /// <summary>The hidden object whose frames drive the streams.</summary>
        sealed class Runner : MonoBehaviour
        {
            internal static readonly List<Action<long>> Updates = new List<Action<long>>();
            internal static readonly List<Action<long>> FixedUpdates = new List<Action<long>>();
            internal static readonly List<Action<long>> Quits = new List<Action<long>>();
            static Runner s_Runner;
            long _frames;

            internal static void Ensure()
            {
                if (s_Runner != null) return;
                var go = new GameObject("UniRxRunner");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<Runner>();
            }

            static void Run(List<Action<long>> list, long n)
            {
                foreach (var action in list.ToArray()) action(n);
            }

            void Update() { Run(Updates, _frames++); }
            void FixedUpdate() { Run(FixedUpdates, _frames); }
            void OnApplicationQuit() { Run(Quits, _frames); }

            /// <summary>The streams end with their runner (the program's end, or a scene cleared of everything).</summary>
            void OnDestroy()
            {
                Updates.Clear();
                FixedUpdates.Clear();
                Quits.Clear();
            }
        }
    }
}
