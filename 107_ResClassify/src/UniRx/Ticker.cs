/*
 * Two observable-related contracts: an event pattern pairing a sender with its event arguments,
 * and an observable grouped under a Key.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UniRx
{
    public interface IEventPattern<TSender, TEventArgs>
    {
        TSender Sender { get; }
        TEventArgs EventArgs { get; }
    }

    public interface IGroupedObservable<TKey, TElement> : IObservable<TElement>
    {
        TKey Key { get; }
    }
}
