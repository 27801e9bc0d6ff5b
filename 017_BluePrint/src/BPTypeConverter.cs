/*
 * Turns the loosely typed values left by JSON deserialization back into the types blueprint nodes
 * use. ConvertDataValue rewrites a BPNodeData's value and its two parameter arrays in place.
 * Arrays become ArrayLists, converted element by element. Every scalar passes through
 * ConvertDataType, which narrows Int64 to int and Double to float. It also rebuilds JSON objects
 * as Vector2, Vector3, Color, Quaternion or a key-ordered HashList. Keys and values inside such a
 * HashList go through ConvertType, which also parses text such as "(1, 2)" or "RGBA(1, 0, 0, 1)"
 * back into Unity structs.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace BluePrint
{
    /// <summary>
    /// Stateless helper: every member is static and only reads or rewrites the objects it is
    /// handed.
    /// </summary>
    class BPTypeConverter
    {
        /// <summary>
        /// The node data is changed in place: value is replaced, and both parameter arrays are
        /// converted slot by slot inside the same array instances. Null fields are skipped.
        /// </summary>
        public static void ConvertDataValue(BPNodeData data)
        {
            if(data.value!=null)
            {
                data.value = ConverDataValue(data.value);
            }
            if(data.inputParams!=null)
            {
                data.inputParams = ConverDataObjects(data.inputParams);
            }
            if (data.outputParams!=null)
            {
                data.outputParams = ConverDataObjects(data.outputParams);
            }
        }

        /// <summary>
        /// Each non-null slot is converted and written back, so anyone holding the same array sees
        /// the new values; null slots stay null.
        /// </summary>
        private static object[] ConverDataObjects(object[] valueParams)
        {
            for(int i=0; i< valueParams.Length; i++)
            {
                if(valueParams[i] != null)
                {
                    valueParams[i]=ConverDataValue(valueParams[i]);
                }
            }
            return valueParams;
        }

        /// <summary>
        /// A JArray becomes an ArrayList whose elements each go through ConvertDataType. For
        /// example, [1, 2.5] is read as Int64 1 and Double 2.5 and comes out as int 1 and float
        /// 2.5f. Any other value is converted directly.
        /// </summary>
        private static object ConverDataValue(object value)
        {
            if (value != null && value.GetType() == typeof(JArray))
            {
                JArray jArray = value as JArray;
                value = jArray.ToObject<ArrayList>();
                ArrayList list = value as ArrayList;
                for (int i = 0; i < list.Count; i++)
                {
                    list[i] = ConvertDataType(list[i]);
                }
                return list;
            }
            value = ConvertDataType(value);
            return value;
        }

        /// <summary>
        /// 转换基本结构类型数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static object ConvertDataType(object value)
        {
            // JSON integers arrive as Int64 and are narrowed to int; Convert.ToInt32 throws
            // OverflowException for values outside the int range.
            if (value != null && value.GetType() == typeof(System.Int64))
            {
                value = Convert.ToInt32(value);
                return value;
            }
            // JSON reals arrive as Double and are narrowed to float, so digits beyond single
            // precision are lost.
            if (value != null && value.GetType() == typeof(System.Double))
            {
                value = Convert.ToSingle(value);
                return value;
            }
            if (value != null && value.GetType() == typeof(JObject))
            {
                JObject jObj = value as JObject;
                // An empty JSON object stands for no value and becomes an empty string rather than
                // an empty map.
                if (value.ToString().CompareTo("{}") == 0)
                {
                    value = "";
                    return value;
                }
                // Objects with a "Type" field are rebuilt as Unity structs; names match in any case,
                // as the converters write "type" and "x". An unknown Type value leaves the JObject.
                JToken typeToken = jObj.GetValue("Type", StringComparison.OrdinalIgnoreCase);
                if (typeToken != null)
                {
                    // The type name itself is compared exactly and case-sensitively against the
                    // four full Unity type names.
                    string type = typeToken.ToString();
                    if (type == "UnityEngine.Vector2")
                    {
                        value = Object2Vector2(jObj);
                    }
                    if (type == "UnityEngine.Vector3")
                    {
                        value = Object2Vector3(jObj);
                    }
                    if (type == "UnityEngine.Color")
                    {
                        value = jObj.ToObject<Color>();
                    }
                    if (type == "UnityEngine.Quaternion")
                    {
                        value = jObj.ToObject<Quaternion>();
                    }
                }
                else
                {
                    // Without a Type field the object is read as a key/value map. Keys go into a
                    // HashList in the order the dictionary yields them, and each key and value is
                    // converted with ConvertType.
                    HashList hash = new HashList();
                    Dictionary<System.Object, System.Object> d = new Dictionary<System.Object, System.Object>();
                    d = jObj.ToObject<Dictionary<System.Object, System.Object>>();
                    foreach (KeyValuePair<System.Object, System.Object> item in d)
                    {
                        hash.Add(ConvertType(item.Key), ConvertType(item.Value));
                    }
                    // If the map came out empty, the original JObject is returned unchanged.
                    if (hash.Count != 0)
                    {
                        value = hash;
                    }
                }
            }
            return value;
        }
        /// <summary>
        /// Reads X and Y in any case and converts their text to float. For example,
        /// {"type":"UnityEngine.Vector2","x":1,"y":2} gives Vector2(1, 2).
        /// </summary>
        private static Vector2 Object2Vector2(JObject value)
        {
            Vector2 varObject = new Vector2();
            string x = value.GetValue("X", StringComparison.OrdinalIgnoreCase).ToString();
            string y = value.GetValue("Y", StringComparison.OrdinalIgnoreCase).ToString();
            varObject.x = Convert.ToSingle(x);
            varObject.y = Convert.ToSingle(y);
            return varObject;
        }
        /// <summary>
        /// Same as Object2Vector2, with a third Z component.
        /// </summary>
        private static Vector3 Object2Vector3(JObject value)
        {
            Vector3 varObject = new Vector3();
            string x = value.GetValue("X", StringComparison.OrdinalIgnoreCase).ToString();
            string y = value.GetValue("Y", StringComparison.OrdinalIgnoreCase).ToString();
            string z = value.GetValue("Z", StringComparison.OrdinalIgnoreCase).ToString();
            varObject.x = Convert.ToSingle(x);
            varObject.y = Convert.ToSingle(y);
            varObject.z = Convert.ToSingle(z);
            return varObject;
        }
        /// <summary>
        /// Converts one key or value of a JSON map. Numbers and typed objects are handled as in
        /// ConvertDataType, but an untyped or empty JObject is returned as it is rather than as a
        /// HashList or empty string. Strings are then tried against text forms.
        /// </summary>
        private static object ConvertType(object value)
        {
            if (value != null && value.GetType() == typeof(System.Int64))
            {
                value = Convert.ToInt32(value);
                return value;
            }
            if (value != null && value.GetType() == typeof(System.Double))
            {
                value = Convert.ToSingle(value);
                return value;
            }
            if (value != null && value.GetType() == typeof(JObject))
            {
                JObject jObj = value as JObject;
                JToken typeToken = jObj.GetValue("Type", StringComparison.OrdinalIgnoreCase);
                if (typeToken != null)
                {
                    string type = typeToken.ToString();
                    if (type == "UnityEngine.Vector2")
                    {
                        value = Object2Vector2(jObj);
                    }
                    if (type == "UnityEngine.Vector3")
                    {
                        value = Object2Vector3(jObj);
                    }
                    if (type == "UnityEngine.Color")
                    {
                        value = jObj.ToObject<Color>();
                    }
                    if (type == "UnityEngine.Quaternion")
                    {
                        value = jObj.ToObject<Quaternion>();
                    }
                }
            }
            // A string is tried against three text forms in turn; one that matches none is
            // returned unchanged.
            if (value != null && value.GetType() == typeof(string))
            {
                string newValue = value as string;
                int index = newValue.Length - 1;
                // Matches text wrapped in parentheses with at least one comma, the way Unity
                // prints vectors, e.g. "(1.5, 2.0, -3)".
                if (newValue.IndexOf("(") == 0 && newValue.LastIndexOf(")") == index && newValue.Contains(","))
                {
                    newValue = newValue.TrimStart('(');
                    newValue = newValue.TrimEnd(')');
                    // Each part is parsed with the invariant culture and NumberStyles.Float, which
                    // accepts the space after each comma. Two parts make a Vector2 and three a
                    // Vector3; "(1.5, 2.0, -3)" gives Vector3(1.5, 2, -3). Any other count or a
                    // part that is not a number leaves the string.
                    string[] para = newValue.Split(',');
                    float f0, f1, f2;
                    if (para.Length == 2 && float.TryParse(para[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f0) && float.TryParse(para[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f1))
                    {
                        value = new Vector2(f0, f1);
                    }
                    if (para.Length == 3 && float.TryParse(para[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f0) && float.TryParse(para[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f1) && float.TryParse(para[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f2))
                    {
                        value = new Vector3(f0, f1, f2);
                    }
                }
                // Matches Unity's colour text: "RGBA(1.000, 0.500, 0.000, 1.000)" gives Color(1,
                // 0.5, 0, 1). Unlike the vector case, Convert.ToSingle throws on a component that
                // is not a number.
                if (newValue.StartsWith("RGBA(") && newValue.LastIndexOf(")") == index && newValue.Contains(","))
                {
                    newValue = newValue.Replace("RGBA(", "");
                    newValue = newValue.TrimEnd(')');
                    string[] para = newValue.Split(',');
                    // Exactly four components are required; any other count leaves the string.
                    if (para.Length == 4)
                    {
                        value = new Color(Convert.ToSingle(para[0], CultureInfo.InvariantCulture), Convert.ToSingle(para[1], CultureInfo.InvariantCulture), Convert.ToSingle(para[2], CultureInfo.InvariantCulture), Convert.ToSingle(para[3], CultureInfo.InvariantCulture));
                    }
                }
                // Handles the text of an anonymous object, "{ type = System.Single, value = 2 }",
                // which yields 2f. Only Single and Int32 are recognised.
                if (newValue.StartsWith("{ type = System.") && newValue.Contains("value") && newValue.Contains("}"))
                {
                    newValue = newValue.Replace("{ type = System.", "");
                    newValue = newValue.Replace("}", "");
                    string[] para = newValue.Split(',');
                    // Once the prefix and closing brace are stripped, the part before the first
                    // comma names the type and the part after it holds "value = n". The number
                    // after '=' is converted with the current culture.
                    string[] v = para[1].Split('=');
                    if (para[0].CompareTo("Single") == 0)
                    {
                        if (v.Length == 2)
                        {
                            value = Convert.ToSingle(v[1]);
                        }
                    }
                    if (para[0].CompareTo("Int32") == 0)
                    {
                        if (v.Length == 2)
                        {
                            value = Convert.ToInt32(v[1]);
                        }
                    }
                }
            }
            // Returns the converted value, or the input itself when no rule applied.
            return value;
        }
    }
}
