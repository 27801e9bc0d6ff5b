// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: the Subscribe overloads
// with callbacks, and the observer that stops after its first OnError or OnCompleted.
using System;

namespace UniRx
{
    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> _onNext;
        private readonly Action<Exception> _onError;
        private readonly Action _onCompleted;
        private int _stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            _onNext = onNext;
            _onError = onError;
            _onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            if (_stopped == 0) _onNext(value);
        }

        public void OnError(Exception error)
        {
            if (System.Threading.Interlocked.Exchange(ref _stopped, 1) == 0) _onError(error);
        }

        public void OnCompleted()
        {
            if (System.Threading.Interlocked.Exchange(ref _stopped, 1) == 0) _onCompleted();
        }
    }

    public static class ObservableExtensions
    {
        // As UniRx does, an error nobody handles is thrown where it is raised (the frame loop or the worker logs it).
        private static readonly Action<Exception> Throw = e => { throw e; };
        private static readonly Action Nop = () => { };

        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new AnonymousObserver<T>(_ => { }, Throw, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, Throw, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, Throw, onCompleted));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
        }
    }
}
