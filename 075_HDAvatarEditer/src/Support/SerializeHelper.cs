/*
 * Turns a data object's public fields into XML elements under a given node and reads them back,
 * and can also turn the whole object into UTF-8 bytes. Writing and reading follow the same
 * recursion. Each value is first tried as text, then as a list of Item elements, and otherwise as
 * a nested object whose own public fields are walked again. Fields are taken from the declared
 * type T, not from the runtime type of the value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>
    /// Writes a modifier data's public fields into its XML node and reads them back: one child element a field, named
    /// after it; numbers, texts, flags and enums as text (invariant culture), vectors and colours as comma-separated
    /// numbers, a struct as its own fields, a list or array as one &lt;Item&gt; a value. Fields missing from the node keep
    /// their value.
    /// </summary>
    public static class SerializeHelper
    {
        public static void SerializeXML<T>(T data, XmlNode node)
        {
            WriteFields(data, typeof(T), node);
        }

        public static void DeserializeXML<T>(ref T data, XmlNode node)
        {
            // Boxes once so that, for a struct T, every SetValue in ReadFields lands on the same
            // box, which is then unboxed back into data; setting fields on data directly would
            // change only copies. For a class T, boxed is the same reference, and it must not be
            // null.
            object boxed = data;
            ReadFields(boxed, typeof(T), node);
            data = (T)boxed;
        }

        /// <summary>The data's bytes (its XML text), e.g. to compare two datas.</summary>
        public static byte[] Serialize<T>(T data)
        {
            var doc = new XmlDocument();
            var root = doc.CreateElement("Data");
            doc.AppendChild(root);
            SerializeXML(data, root);
            return System.Text.Encoding.UTF8.GetBytes(doc.OuterXml);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            // Only public instance fields, inherited ones included; properties and private fields
            // are neither written nor read.
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        }

        static void WriteFields(object data, Type type, XmlNode node)
        {
            foreach (var field in Fields(type))
            {
                var value = field.GetValue(data);
                // A null field gets no element, and ReadFields then leaves the target's field as
                // it was.
                if (value == null)
                    continue;
                var child = node.OwnerDocument.CreateElement(field.Name);
                node.AppendChild(child);
                WriteValue(value, field.FieldType, child);
            }
        }

        static void WriteValue(object value, Type type, XmlElement node)
        {
            string text;
            // The declared type decides whether a value is a string, enum or primitive, but the
            // runtime value decides whether it is a vector, quaternion or colour.
            if (TryToText(value, type, out text))
            {
                node.InnerText = text;
                return;
            }
            var list = value as IList;
            if (list != null)
            {
                // Items are written against the list's declared item type; for a non-generic list
                // that is object, so only vector, quaternion and colour items come out as text.
                var itemType = ItemType(type);
                foreach (var item in list)
                {
                    var child = node.OwnerDocument.CreateElement("Item");
                    node.AppendChild(child);
                    // A null item still gets an empty Item element, keeping the count and
                    // positions of the other items.
                    if (item != null)
                        WriteValue(item, itemType, child);
                }
                return;
            }
            WriteFields(value, type, node);
        }

        static void ReadFields(object data, Type type, XmlNode node)
        {
            foreach (var field in Fields(type))
            {
                // The indexer returns the first child element with the field's name, so any later
                // duplicates are ignored.
                var child = node[field.Name];
                if (child == null)
                    continue;
                field.SetValue(data, ReadValue(field.FieldType, child));
            }
        }

        static object ReadValue(Type type, XmlElement node)
        {
            object value;
            // Text types come first; a string field always succeeds here, even from an empty
            // element.
            if (TryFromText(node.InnerText, type, out value))
                return value;
            // A Nullable field is read as its underlying type, e.g. an int? from the text 5 gives
            // 5.
            var nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null)
                return ReadValue(nullable, node);
            if (typeof(IList).IsAssignableFrom(type))
            {
                var itemType = ItemType(type);
                var items = new List<object>();
                foreach (XmlNode child in node.ChildNodes)
                    if (child is XmlElement && child.Name == "Item")
                        items.Add(ReadValue(itemType, (XmlElement)child));
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(itemType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items)
                    list.Add(item);
                return list;
            }
            // A struct comes back boxed from Activator, so ReadFields fills that box and the
            // filled box is returned; a class needs a parameterless constructor.
            var result = Activator.CreateInstance(type);
            ReadFields(result, type, node);
            return result;
        }

        static Type ItemType(Type listType)
        {
            if (listType.IsArray)
                return listType.GetElementType();
            return listType.IsGenericType ? listType.GetGenericArguments()[0] : typeof(object);
        }

        static bool TryToText(object value, Type type, out string text)
        {
            // The invariant culture keeps the decimal point a '.', which the comma-separated
            // vector text needs; a culture with a decimal comma would split 1,5 into two numbers.
            var c = CultureInfo.InvariantCulture;
            text = null;
            // E.g. 1.5f gives 1.5, true gives True, and an enum gives its member name.
            if (type == typeof(string) || type.IsEnum || type.IsPrimitive)
                text = Convert.ToString(value, c);
            else if (value is Vector3)
            {
                var v = (Vector3)value;
                text = string.Format(c, "{0},{1},{2}", v.x, v.y, v.z);
            }
            else if (value is Vector2)
            {
                var v = (Vector2)value;
                text = string.Format(c, "{0},{1}", v.x, v.y);
            }
            else if (value is Quaternion)
            {
                var q = (Quaternion)value;
                text = string.Format(c, "{0},{1},{2},{3}", q.x, q.y, q.z, q.w);
            }
            else if (value is Color)
            {
                var col = (Color)value;
                text = string.Format(c, "{0},{1},{2},{3}", col.r, col.g, col.b, col.a);
            }
            return text != null;
        }

        static bool TryFromText(string text, Type type, out object value)
        {
            var c = CultureInfo.InvariantCulture;
            value = null;
            if (type == typeof(string))
                value = text;
            else if (type.IsEnum)
                value = Enum.Parse(type, text.Trim());
            else if (type.IsPrimitive)
                value = Convert.ChangeType(text.Trim(), type, c);
            else if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Quaternion) || type == typeof(Color))
            {
                // Each comma-separated part is trimmed and parsed with the invariant culture, so
                // 1, 2.5, 0 reads as Vector3(1, 2.5, 0); a colour with only three numbers gets
                // alpha 1.
                var n = Array.ConvertAll(text.Split(','), s => float.Parse(s.Trim(), c));
                if (type == typeof(Vector3)) value = new Vector3(n[0], n[1], n[2]);
                else if (type == typeof(Vector2)) value = new Vector2(n[0], n[1]);
                else if (type == typeof(Quaternion)) value = new Quaternion(n[0], n[1], n[2], n[3]);
                else value = new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            }
            return value != null;
        }
    }
}
