using System;
using System.Collections.Generic;

namespace HDAvatarEditer
{
    /// <summary>A started piece of work that resolves once with a value (see Promise&lt;T&gt;).</summary>
    public interface IPromise
    {
        bool IsResolved { get; }
        object Value { get; }
        void OnResolved(Action<object> action);
    }

    /// <summary>
    /// The loaders' promises: the work (executor) gets the promise and the data Start hands it and calls Resolve once
    /// with its result; then(...) starts a next promise with that result once this one is resolved, Promise.all a
    /// promise with the results of several (an object[] in their order) once all are resolved.
    /// </summary>
    public class Promise<T> : IPromise
    {
        readonly Action<Promise<T>, object> m_Executor;
        readonly List<Action<object>> m_Continuations = new List<Action<object>>();
        readonly object m_Gate = new object();

        public bool IsResolved { get; private set; }
        public object Value { get; private set; }

        public Promise(Action<Promise<T>, object> executor)
        {
            m_Executor = executor;
        }

        /// <summary>Runs the work with the data.</summary>
        public void Start(object data)
        {
            if (m_Executor != null)
                m_Executor(this, data);
        }

        public void Start()
        {
            Start(null);
        }

        /// <summary>Resolves with the value; later calls are ignored.</summary>
        public void Resolve(object value)
        {
            List<Action<object>> continuations;
            lock (m_Gate)
            {
                if (IsResolved)
                    return;
                IsResolved = true;
                Value = value;
                continuations = new List<Action<object>>(m_Continuations);
                m_Continuations.Clear();
            }
            foreach (var c in continuations)
                c(value);
        }

        public void OnResolved(Action<object> action)
        {
            lock (m_Gate)
            {
                if (!IsResolved)
                {
                    m_Continuations.Add(action);
                    return;
                }
            }
            action(Value);
        }

        /// <summary>A promise whose work runs with this one's value once it is resolved.</summary>
        public Promise<object> then(Action<Promise<object>, object> next)
        {
            var promise = new Promise<object>(next);
            OnResolved(value => promise.Start(value));
            return promise;
        }
    }

    /// <summary>Promise.all: waits for several promises.</summary>
    public static class Promise
    {
        /// <summary>A promise whose work runs, once every given promise is resolved, with their values (object[], in order).</summary>
        public static Promise<T> all<T>(IPromise[] promises, Action<Promise<T>, object> next)
        {
            var promise = new Promise<T>(next);
            var values = new object[promises.Length];
            int left = promises.Length;
            var gate = new object();
            if (left == 0)
            {
                promise.Start(values);
                return promise;
            }
            for (int i = 0; i < promises.Length; i++)
            {
                int index = i;
                promises[i].OnResolved(value =>
                {
                    bool last;
                    lock (gate)
                    {
                        values[index] = value;
                        last = --left == 0;
                    }
                    if (last)
                        promise.Start(values);
                });
            }
            return promise;
        }

        public static Promise<T> all<T>(Action<Promise<T>, object> next, IPromise[] promises)
        {
            return all(promises, next);
        }
    }
}
