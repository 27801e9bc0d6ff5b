/*
 * UniRx's own push-source contract: Subscribe attaches an observer and returns a disposable to
 * detach it.
 */
using System;

namespace UniRx
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }
}
