/*
 * Split contracts for a type-keyed message bus. Publish and Receive work per message type, and in
 * the async variants each handler returns an IObservable<Unit> to signal completion.
 */
using System;
namespace UniRx
{
    public interface IMessagePublisher
    {
        void Publish<T>(T message);
    }

    public interface IMessageReceiver
    {
        IObservable<T> Receive<T>();
    }

    public interface IAsyncMessagePublisher
    {
        IObservable<Unit> PublishAsync<T>(T message);
    }

    public interface IAsyncMessageReceiver
    {
        IDisposable Subscribe<T>(Func<T, IObservable<Unit>> asyncMessageReceiver);
    }
}
