/*
 * Keeps, for each message name, a list of delegates of up to three parameters. Add and Remove
 * change the lists under a lock. A broadcast copies its list under that lock and then calls the
 * copy outside it, so listeners added or removed during a broadcast only take effect from the next
 * one. Arguments reach each listener through reflection, converted one by one to its parameter
 * types.
 */
using System;
using System.Collections.Generic;

namespace Welrazo.MessageHelper
{
    public delegate void MessageHandler();
    public delegate void MessageHandler<T>(T arg);
    public delegate void MessageHandler<T1, T2>(T1 arg1, T2 arg2);
    public delegate void MessageHandler<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Named messages: listeners are added under a message name and called, in the order added, on the
    /// broadcasting thread when that name is broadcast. A listener gets the broadcast arguments when their
    /// count matches its parameters (numbers are converted to the parameter type, a broadcast int reaches a
    /// float listener); listeners of another arity are skipped.
    /// </summary>
    public static class MessageHelper
    {
        private static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();
        private static readonly object locker = new object();

        public static void AddListener(string message, MessageHandler handler) { Add(message, handler); }
        public static void AddListener<T>(string message, MessageHandler<T> handler) { Add(message, handler); }
        public static void AddListener<T1, T2>(string message, MessageHandler<T1, T2> handler) { Add(message, handler); }
        public static void AddListener<T1, T2, T3>(string message, MessageHandler<T1, T2, T3> handler) { Add(message, handler); }

        public static void RemoveListener(string message, MessageHandler handler) { Remove(message, handler); }
        public static void RemoveListener<T>(string message, MessageHandler<T> handler) { Remove(message, handler); }
        public static void RemoveListener<T1, T2>(string message, MessageHandler<T1, T2> handler) { Remove(message, handler); }
        public static void RemoveListener<T1, T2, T3>(string message, MessageHandler<T1, T2, T3> handler) { Remove(message, handler); }

        public static void BroadcastMsg(string message, params object[] args)
        {
            if (message == null) return;
            // A lone null argument (BroadcastMsg(name, null)) arrives as a null array; it becomes
            // one null argument, so single-parameter listeners receive null.
            if (args == null) args = new object[] { null };
            Delegate[] targets;
            lock (locker)
            {
                List<Delegate> list;
                if (!listeners.TryGetValue(message, out list)) return;
                targets = list.ToArray();
            }
            foreach (var target in targets)
            {
                var parameters = target.Method.GetParameters();
                // Matched by count only: a broadcast with two arguments skips listeners of one or
                // three parameters. A broadcast with no arguments reaches only MessageHandler
                // listeners.
                if (parameters.Length != args.Length) continue;
                var values = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    values[i] = Convert(args[i], parameters[i].ParameterType);
                }
                // An exception from a listener comes out as a TargetInvocationException, and the
                // remaining listeners of this broadcast are not called.
                target.DynamicInvoke(values);
            }
        }

        private static object Convert(object value, Type type)
        {
            // A null is passed on unchanged, so a value-type parameter receiving it makes
            // DynamicInvoke fail.
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                // Converts between IConvertible types without regard to locale, e.g. int 3 to
                // float 3 or the string "1.5" to 1.5f; a string that doesn't parse throws
                // FormatException.
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            // A value that cannot be converted is passed on unchanged, and DynamicInvoke rejects
            // it if its type does not fit.
            return value;
        }

        private static void Add(string message, Delegate handler)
        {
            if (message == null || handler == null) return;
            lock (locker)
            {
                List<Delegate> list;
                if (!listeners.TryGetValue(message, out list))
                {
                    list = new List<Delegate>();
                    listeners.Add(message, list);
                }
                // Duplicates are allowed: a handler added twice is called twice per broadcast.
                list.Add(handler);
            }
        }

        private static void Remove(string message, Delegate handler)
        {
            if (message == null || handler == null) return;
            lock (locker)
            {
                List<Delegate> list;
                if (listeners.TryGetValue(message, out list))
                {
                    // Removes one registration (the first equal delegate, same target and method);
                    // a name whose list empties is dropped.
                    list.Remove(handler);
                    if (list.Count == 0) listeners.Remove(message);
                }
            }
        }
    }
}
