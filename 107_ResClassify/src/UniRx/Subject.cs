// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: Subject<T>, which passes
// what it is given to every current observer, and ReactiveProperty<T> (IntReactiveProperty), a value whose observers
// get it at once and then each change.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        /// <summary>
        /// Holds the current observers and also serves as the lock for them, for _stopped and for
        /// the snapshots.
        /// </summary>
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private bool _stopped;
        private Exception _error;

        public bool HasObservers { get { lock (_observers) return _observers.Count > 0; } }

        public void OnNext(T value)
        {
            // Delivers to a copy taken under the lock, so observers may subscribe or unsubscribe
            // during delivery; after a terminal event the copy is empty and nothing is sent.
            foreach (var o in Snapshot(false)) o.OnNext(value);
        }

        public void OnError(Exception error)
        {
            // Kept so that later subscribers get this error at once instead of completion.
            _error = error;
            foreach (var o in Snapshot(true)) o.OnError(error);
        }

        public void OnCompleted()
        {
            foreach (var o in Snapshot(true)) o.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            lock (_observers)
            {
                if (!_stopped)
                {
                    _observers.Add(observer);
                    return Disposable.Create(() => { lock (_observers) _observers.Remove(observer); });
                }
            }
            // Reached only once stopped: a late subscriber gets the stored error, or OnCompleted
            // after completion or Dispose, and is left nothing to unsubscribe.
            if (_error != null) observer.OnError(_error);
            else observer.OnCompleted();
            return Disposable.Empty;
        }

        public void Dispose()
        {
            lock (_observers)
            {
                _stopped = true;
                _observers.Clear();
            }
        }

        /// <summary>
        /// With stop set, the same locked step marks the subject stopped and empties the list, so a
        /// terminal event reaches each observer once and a second one reaches nobody.
        /// </summary>
        private IObserver<T>[] Snapshot(bool stop)
        {
            lock (_observers)
            {
                if (_stopped) return new IObserver<T>[0];
                var list = _observers.ToArray();
                if (stop)
                {
                    _stopped = true;
                    _observers.Clear();
                }
                return list;
            }
        }
    }

    [Serializable]
    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        private readonly Subject<T> _changes = new Subject<T>();
        private T _value;
        /// <summary>
        /// Tells an unset property from one holding default(T): on a new
        /// ReactiveProperty&lt;int&gt;, setting 0 notifies, and setting 0 again does not.
        /// </summary>
        private bool _hasValue;

        public ReactiveProperty() { }

        public ReactiveProperty(T initialValue)
        {
            _value = initialValue;
            _hasValue = true;
        }

        public bool HasValue { get { return _hasValue; } }

        /// <summary>Setting another value tells every observer; the same value again tells nobody.</summary>
        public T Value
        {
            get { return _value; }
            set
            {
                if (_hasValue && EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                _hasValue = true;
                _changes.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // Subscribes before pushing the current value, and that value goes only to this
            // observer, not to the others.
            var subscription = _changes.Subscribe(observer);
            if (_hasValue) observer.OnNext(_value);
            return subscription;
        }

        /// <summary>
        /// Completes the current observers; the property keeps its value.
        /// </summary>
        public void Dispose() { _changes.OnCompleted(); }

        public override string ToString() { return _value == null ? "(null)" : _value.ToString(); }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }
}
