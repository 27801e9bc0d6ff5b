/*
 * A countdown of sources still running, changed under a lock, picks the one completion that emits.
 * All sources write into one shared array, and any source's error goes straight to the subscriber.
 */
using System.Collections.Generic;

namespace UniRx
{
    public static partial class Observable
    {
        /// <summary>The last value of each source (in their order) and completion, once every source has completed.</summary>
        public static IObservable<T[]> WhenAll<T>(this IEnumerable<IObservable<T>> sources)
        {
            return Create<T[]>(observer =>
            {
                var list = new List<IObservable<T>>(sources);
                var values = new T[list.Count];
                var group = new CompositeDisposable();
                int left = list.Count;
                var gate = new object();
                // With no sources, no completion would ever arrive, so an empty array and
                // completion are sent at once.
                if (left == 0)
                {
                    observer.OnNext(values);
                    observer.OnCompleted();
                    return group;
                }
                for (int i = 0; i < list.Count; i++)
                {
                    int index = i;
                    group.Add(list[i].Subscribe(v => { lock (gate) values[index] = v; }, observer.OnError, () =>
                    {
                        bool last;
                        // Three sources count down 3, 2, 1, 0. Only the completion that reaches 0
                        // emits, even when two sources complete on different threads.
                        lock (gate) last = --left == 0;
                        if (!last) return;
                        observer.OnNext(values);
                        observer.OnCompleted();
                    }));
                }
                return group;
            });
        }
    }
}
