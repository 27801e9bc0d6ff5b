using System;

namespace UICommon
{
    public static class ObjectExtensions
    {
        /// <summary>Runs the action on the object unless it is null (140's SerializeCenter: a skin suite, a callback).</summary>
        public static void IfNotNull<T>(this T obj, Action<T> action) where T : class
        {
            if (obj != null) action(obj);
        }
    }
}
