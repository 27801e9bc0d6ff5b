/*
 * Renders an object graph as indented text by reflection. It recurses through public instance
 * fields, readable non-indexed properties and enumerable items until the depth budget runs out.
 * Leaf values print with their own ToString.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;

namespace AnimalModule
{
    /// <summary>Writes an object's public fields and properties as text for the log, nested to a depth.</summary>
    public static class UnityClassToString
    {
        public static string ToString(object obj, int depth)
        {
            var sb = new StringBuilder();
            Write(sb, obj, depth, 0);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object obj, int depth, int indent)
        {
            if (obj == null) { sb.Append("null"); return; }
            var type = obj.GetType();
            // Primitives, enums, strings, decimals and types in the UnityEngine namespace print
            // directly at any depth, so a Vector3 shows as its own text and is not expanded.
            if (type.IsPrimitive || type.IsEnum || obj is string || obj is decimal || type.Namespace == "UnityEngine")
            {
                sb.Append(obj);
                return;
            }
            // Past the depth limit only the type name is printed. With depth 1 an object prints
            // its members, but nested objects among them show only as type names.
            if (depth <= 0) { sb.Append(type.Name); return; }
            var pad = new string(' ', (indent + 1) * 2);
            if (obj is IEnumerable list)
            {
                sb.Append("[");
                foreach (var item in list)
                {
                    sb.Append('\n').Append(pad);
                    Write(sb, item, depth - 1, indent + 1);
                }
                sb.Append("]");
                return;
            }
            sb.Append(type.Name).Append(" {");
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                sb.Append('\n').Append(pad).Append(field.Name).Append(": ");
                Write(sb, field.GetValue(obj), depth - 1, indent + 1);
            }
            foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                object value;
                // A getter that throws is shown as its exception type's name, so one bad property
                // does not abort the whole dump.
                try { value = prop.GetValue(obj, null); } catch (Exception e) { value = e.GetType().Name; }
                sb.Append('\n').Append(pad).Append(prop.Name).Append(": ");
                Write(sb, value, depth - 1, indent + 1);
            }
            sb.Append("}");
        }
    }
}
