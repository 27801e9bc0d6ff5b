/*
 * Declares an event bus keyed by arbitrary objects. Listeners taking zero to four typed arguments
 * are added through AddListener or Once and taken out through RemoveListener. Dispatch fires a key
 * with an untyped argument list.
 */
using System;
namespace CEF
{
    internal interface IEventSystem
    {
        /// <summary>
        /// Arguments arrive as an object array, so nothing at compile time checks them against the
        /// signature a listener was registered with.
        /// </summary>
        void Dispatch(object eventType, params object[] Params);
        void Once(object eventType, System.Action action);
        void Once<T>(object eventType, System.Action<T> action);
        void Once<T1, T2>(object eventType, System.Action<T1, T2> action);
        void Once<T1, T2, T3>(object eventType, System.Action<T1, T2, T3> action);
        void Once<T1, T2, T3, T4>(object eventType, System.Action<T1, T2, T3, T4> action);
        void AddListener(object eventType, System.Action action);
        void AddListener<T>(object eventType, System.Action<T> action);
        void AddListener<T1, T2>(object eventType, System.Action<T1, T2> action);
        void AddListener<T1, T2, T3>(object eventType, System.Action<T1, T2, T3> action);
        void AddListener<T1, T2, T3, T4>(object eventType, System.Action<T1, T2, T3, T4> action);
        /// <summary>
        /// Takes no delegate, unlike the other overloads, so it can act only on the key as a whole.
        /// </summary>
        void RemoveListener(object eventType);
        void RemoveListener(object eventType, System.Action action);
        void RemoveListener<T>(object eventType, System.Action<T> action);
        void RemoveListener<T1, T2>(object eventType, System.Action<T1, T2> action);
        void RemoveListener<T1, T2, T3>(object eventType, System.Action<T1, T2, T3> action);
        void RemoveListener<T1, T2, T3, T4>(object eventType, System.Action<T1, T2, T3, T4> action);
    }
}
