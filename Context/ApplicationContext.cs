// Company library Context, written from its callers (031, 072, 082, 100, 104, 123, 157): the application's
// context, holding one Bundle of key/values through which parts pass the signed-in user and the launch arguments.
using System.Collections.Generic;

namespace Context
{
    /// <summary>Key/values of any type (the user's token, ids, paths...).</summary>
    public class Bundle
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>Sets the value of key (null allowed), replacing what it held.</summary>
        public void PutValue(string key, object value)
        {
            lock (_values) _values[key] = value;
        }

        /// <summary>The value of key, or null when the key is not there.</summary>
        public object GetValue(string key)
        {
            object value;
            lock (_values) return _values.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>The value of key as T; default(T) when the key is missing or holds something else (null...).</summary>
        public T GetValue<T>(string key)
        {
            object value = GetValue(key);
            return value is T ? (T)value : default(T);
        }
    }

    /// <summary>A context: one Bundle, which may be replaced.</summary>
    public class Context
    {
        private Bundle _bundle = new Bundle();

        public Bundle GetBundle() { return _bundle; }

        public void SetBundle(Bundle bundle) { _bundle = bundle; }
    }

    /// <summary>The application's context. It starts with an empty bundle, so a part can write into it at once.</summary>
    public class ApplicationContext : Context
    {
        private static readonly ApplicationContext s_Instance = new ApplicationContext();
        public static ApplicationContext Instance { get { return s_Instance; } }
    }
}
