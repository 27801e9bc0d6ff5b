/*
 * An observable that reports whether subscribing must happen on the current thread.
 */
using UnityEngine;

namespace UniRx
{
    public interface IOptimizedObservable<T> : IObservable<T>
    {
        bool IsRequiredSubscribeOnCurrentThread();
    }
}
