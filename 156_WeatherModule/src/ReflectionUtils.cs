/*
 * Copies each public property value of one object onto the same-named property of another by
 * reflection.
 */
using System.Reflection;

namespace WeatherModule
{
    static class ReflectionUtils
    {
        static readonly object[] EmptyObjects = new object[0];

        /// <summary>
        /// 复制数据，两种数据必须属性能够对应（多余不必要相同）
        /// </summary>
        public static void DuckCopy(object src, object desc)
        {
            PropertyInfo[] properties = src.GetType().GetProperties();
            for (int i = 0; i < properties.Length; ++i)
            {
                var src_property = properties[i];
                // GetProperty finds nothing when desc lacks a name that src has, and the chained
                // call then throws.
                desc.GetType().GetProperty(src_property.Name)
                      .SetValue(desc, src_property.GetValue(src, EmptyObjects), EmptyObjects);
            }
        }
    }
}
