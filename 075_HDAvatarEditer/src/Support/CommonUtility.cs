using System.Collections.Generic;

namespace CommonUtility
{
    /// <summary>The shared helpers of the HD-avatar code (公共的组件代码): coloured log text, lists without repeats.</summary>
    public static class CommonUtility
    {
        public static string ToRed(this string text)
        {
            return "<color=red>" + text + "</color>";
        }

        public static string ToYellow(this string text)
        {
            return "<color=yellow>" + text + "</color>";
        }

        public static string ToGreen(this string text)
        {
            return "<color=green>" + text + "</color>";
        }

        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>Adds the pair unless the dictionary holds the key already.</summary>
        public static void AddIfNotExsit<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            if (!dict.ContainsKey(key))
                dict.Add(key, value);
        }

        /// <summary>Adds the item unless the list holds it already.</summary>
        public static void AddIfNotExsit<T>(this List<T> list, T item)
        {
            if (!list.Contains(item))
                list.Add(item);
        }
    }
}
