/*
 * An observable that also exposes Connect, which returns a disposable handle.
 */
namespace UniRx
{
    public interface IConnectableObservable<T> : IObservable<T>
    {
        System.IDisposable Connect();
    }
}
