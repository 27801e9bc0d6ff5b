/*
 * Observer contracts. The first receives values, an error or completion with no result, while the
 * two-type form returns a TResult from each callback.
 */
using System;

namespace UniRx
{
    public interface IObserver<T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }

    public interface IObserver<TValue, TResult>
    {
        TResult OnNext(TValue value);
        TResult OnError(Exception exception);
        TResult OnCompleted();
    }
}
