// Stand-in for UniRx (Reactive Extensions for Unity), written from its callers in the tree: Disposable.Empty and the
// disposables the operators of this stand-in use to cut a subscription.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public static class Disposable
    {
        /// <summary>A disposable that does nothing (a subscription with nothing to cancel).</summary>
        public static readonly IDisposable Empty = new AnonymousDisposable(null);

        /// <summary>Runs dispose once, at the first Dispose.</summary>
        public static IDisposable Create(Action dispose) { return new AnonymousDisposable(dispose); }

        private sealed class AnonymousDisposable : ICancelable
        {
            private Action _dispose;
            private volatile bool _disposed;

            public AnonymousDisposable(Action dispose) { _dispose = dispose; }

            public bool IsDisposed { get { return _disposed; } }

            public void Dispose()
            {
                Action dispose;
                lock (this)
                {
                    if (_disposed) return;
                    _disposed = true;
                    dispose = _dispose;
                    _dispose = null;
                }
                if (dispose != null) dispose();
            }
        }
    }

    /// <summary>Holds one disposable that is set later; set after Dispose, it is disposed at once.</summary>
    public sealed class SingleAssignmentDisposable : ICancelable
    {
        private IDisposable _current;
        private bool _disposed;

        public bool IsDisposed { get { lock (this) return _disposed; } }

        public IDisposable Disposable
        {
            get { lock (this) return _current; }
            set
            {
                bool disposed;
                lock (this)
                {
                    disposed = _disposed;
                    if (!disposed) _current = value;
                }
                if (disposed && value != null) value.Dispose();
            }
        }

        public void Dispose()
        {
            IDisposable current;
            lock (this)
            {
                if (_disposed) return;
                _disposed = true;
                current = _current;
                _current = null;
            }
            if (current != null) current.Dispose();
        }
    }

    /// <summary>Holds one disposable at a time: setting another disposes the one before.</summary>
    public sealed class SerialDisposable : ICancelable
    {
        private IDisposable _current;
        private bool _disposed;

        public bool IsDisposed { get { lock (this) return _disposed; } }

        public IDisposable Disposable
        {
            get { lock (this) return _current; }
            set
            {
                IDisposable old = null;
                bool disposed;
                lock (this)
                {
                    disposed = _disposed;
                    if (!disposed) { old = _current; _current = value; }
                }
                if (old != null) old.Dispose();
                if (disposed && value != null) value.Dispose();
            }
        }

        public void Dispose()
        {
            IDisposable current;
            lock (this)
            {
                if (_disposed) return;
                _disposed = true;
                current = _current;
                _current = null;
            }
            if (current != null) current.Dispose();
        }
    }

    /// <summary>A group of disposables disposed together; one added after Dispose is disposed at once.</summary>
    public sealed class CompositeDisposable : ICancelable
    {
        private readonly List<IDisposable> _items = new List<IDisposable>();
        private bool _disposed;

        public bool IsDisposed { get { lock (_items) return _disposed; } }

        public void Add(IDisposable item)
        {
            bool disposed;
            lock (_items)
            {
                disposed = _disposed;
                if (!disposed) _items.Add(item);
            }
            if (disposed) item.Dispose();
        }

        public void Remove(IDisposable item)
        {
            bool removed;
            lock (_items) removed = _items.Remove(item);
            if (removed) item.Dispose();
        }

        public void Dispose()
        {
            IDisposable[] items;
            lock (_items)
            {
                if (_disposed) return;
                _disposed = true;
                items = _items.ToArray();
                _items.Clear();
            }
            foreach (var item in items) item.Dispose();
        }
    }
}
