using System;

namespace UniRx
{
    /// <summary>
    /// Values are explicit, so their numbers stay fixed if members are reordered.
    /// </summary>
    public enum CountChangedStatus
    {
        Increment = 0,
        Decrement = 1,
        Empty = 2,
        Max = 3,
    }

    public enum FrameCountType
    {
        /// <summary>
        /// monobehaviour's Update as timer
        /// </summary>
        Update,
        /// <summary>
        /// monobehaviour's FixedUpdate as timer
        /// </summary>
        FixedUpdate,
        /// <summary>
        /// monobehaviour's LateUpdate as timer
        /// </summary>
        EndOfFrame
    }
}

namespace UniRx
{
    /// <summary>
    /// Inside namespace UniRx, this name takes precedence over System.IProgress&lt;T&gt;.
    /// </summary>
    public interface IProgress<T>
    {
        void Report(T value);
    }

    /// <summary>
    /// Execute and Subscribe return IDisposable handles for cancelling the work.
    /// </summary>
    public interface IAsyncReactiveCommand<T>
    {
        IReadOnlyReactiveProperty<bool> CanExecute { get; }
        System.IDisposable Execute(T parameter);
        System.IDisposable Subscribe(Func<T, IObservable<Unit>> asyncAction);
    }
}
