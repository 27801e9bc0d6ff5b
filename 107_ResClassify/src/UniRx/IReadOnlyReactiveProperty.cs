/*
 * An observable that also exposes its current Value and whether it holds one yet.
 */
using System;
namespace UniRx
{
    /// <summary>
    /// Read-Onlyにした通知するプロパティ
    /// </summary>
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
        bool HasValue { get; }
    }
}
