/*
 * Provides a publish/subscribe channel per event type. The singleton EventAggregator creates each
 * event type on first request and returns that same instance afterwards. PubSubEvent keeps its
 * handlers in a list that Publish calls in subscription order.
 */
using System;
using System.Collections.Generic;
using Autofac;

namespace Tomato.Events
{
    /// <summary>Hands out one shared instance of each event type, so publishers reach every subscriber.</summary>
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    [Register(Singleton = true)]
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            // The lock makes check-and-create atomic, so two threads asking for a new type still
            // share one instance.
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEvent), out existing))
                {
                    existing = new TEvent();
                    _events[typeof(TEvent)] = existing;
                }
                return (TEvent)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    /// <summary>An event with a payload: Publish calls every subscribed handler in subscription order.</summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action);
            }
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                // Removes only the first equal delegate; a handler subscribed twice needs two
                // calls.
                _subscribers.Remove(action);
            }
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] subscribers;
            lock (_subscribers)
            {
                // Handlers run from a copy taken under the lock and are called outside it, so a
                // handler may subscribe or unsubscribe without disturbing this loop; such changes
                // apply from the next Publish. An exception from a handler stops the remaining
                // ones.
                subscribers = _subscribers.ToArray();
            }
            foreach (Action<TPayload> subscriber in subscribers)
            {
                subscriber(payload);
            }
        }
    }
}
