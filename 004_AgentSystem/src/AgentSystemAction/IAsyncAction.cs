using System;

namespace AgentSystemAction
{
    /// <summary>
    /// An action run asynchronously (AsyncActionBase): played, stopped, and awaited through the ActionOperation
    /// that Play returns.
    /// </summary>
    public interface IAsyncAction : IDisposable
    {
        int Id { get; }
        ActionStatus Status { get; }
        ActionOperation Play();
        void Stop();
    }
}
