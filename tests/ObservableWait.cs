using System;
using System.Diagnostics;
using UnityEngine;

namespace Tests
{
    /// <summary>Runs the engine's frames until a UniRx observable (or a callback) has answered, as the program's frame loop would.</summary>
    public static class ObservableWait
    {
        /// <summary>The observable's first value; its error is thrown; a timeout fails.</summary>
        public static T Await<T>(UniRx.IObservable<T> source)
        {
            T value = default(T);
            Exception error = null;
            bool done = false;
            UniRx.ObservableExtensions.Subscribe(source, v => { value = v; done = true; }, e => { error = e; done = true; });
            if (!Frames(() => done)) throw new TimeoutException("no answer");
            if (error != null) throw error;
            return value;
        }

        public static bool Frames(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 10)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(2);
            }
            return done();
        }
    }
}
