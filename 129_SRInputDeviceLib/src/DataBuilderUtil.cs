/*
 * Converts LitJson JsonData records into typed objects, and writes a few value shapes back into
 * JsonData. ToObject creates an instance by reflection, then walks its public properties and then
 * its public fields. For each member marked with DataMemberAttribute it picks a Read helper by the
 * member's type and looks up the attribute's Name, or else the member name. The single-value
 * readers look keys up through GetValue and fall back to their Default argument when it returns
 * null; ReadJsonData returns null instead. List members recurse through ReadClassArray, other
 * nested members through ToObject, and types implementing ICustomJsonSerializable get a final
 * DeSerialize call on the same record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using System.Reflection;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// Holds no state, so every helper depends only on its arguments, and calls can run in any
    /// order.
    /// </summary>
    public static class DataBuilderUtil
    {
        /// <summary>
        /// Builds an instance of type from record, reading only public members that carry
        /// DataMemberAttribute. A member whose key is missing gets the attribute's DefaultValue
        /// converted to its type; Convert turns a null DefaultValue into 0, false or an empty
        /// string. Exceptions from the typed readers, such as a bad byte, are not caught here and
        /// leave this method.
        /// </summary>
        public static object ToObject(this JsonData record, Type type)
        {
            object obj = null;
            try
            {
                // Activator.CreateInstance throws for interfaces, abstract classes and types
                // without a public parameterless constructor, which is why InstanceType exists for
                // members declared with such types.
                obj = Activator.CreateInstance(type);
            }
            catch (System.Exception)
            {

                Debug.LogError(string.Format("Cannot create class{0}", type.Name));
                // obj is still null here, so the caller receives null and no member is read.
                return obj;
            }

            var objType = obj.GetType();
            var properties = objType.GetProperties();

            foreach (var item in properties)
            {
                // Members without the attribute are skipped entirely; inherited attribute
                // declarations also count.
                var attr = item.GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault() as DataMemberAttribute;

                if (attr != null)
                {
                    if (item.PropertyType == typeof(byte))
                    {
                        // Readbyte parses the value's text with byte.Parse, so a stored "300" or
                        // "abc" throws instead of falling back to the default.
                        item?.SetValue(obj, Readbyte(record, attr.Name ?? item.Name, Convert.ToByte(attr.DefaultValue)), null);
                    }
                    else if (item.PropertyType == typeof(Int32) || item.PropertyType == typeof(short))
                    {
                        // A short property lands here too, so the int is converted to the
                        // property type before SetValue.
                        item?.SetValue(obj, Convert.ChangeType(ReadInteger(record, attr.Name ?? item.Name, Convert.ToInt32(attr.DefaultValue)), item.PropertyType), null);
                    }
                    else if (item.PropertyType == typeof(UInt32) || item.PropertyType == typeof(ushort))
                    {
                        // Same with ushort: the uint is converted to the property type.
                        item?.SetValue(obj, Convert.ChangeType(ReadUint(record, attr.Name ?? item.Name, Convert.ToUInt32(attr.DefaultValue)), item.PropertyType), null);
                    }
                    else if (item.PropertyType == typeof(Int64))
                    {
                        item?.SetValue(obj, ReadLong(record, attr.Name ?? item.Name, Convert.ToInt64(attr.DefaultValue)), null);
                    }
                    else if (item.PropertyType == typeof(UInt64))
                    {
                        // Goes through ReadULong, which reads a long and casts it, so the accepted
                        // range is that of long.
                        item?.SetValue(obj, ReadULong(record, attr.Name ?? item.Name, Convert.ToUInt64(attr.DefaultValue)), null);
                    }
                    else if (item.PropertyType == typeof(float))
                    {
                        item?.SetValue(obj, ReadFloat(record, attr.Name ?? item.Name, Convert.ToSingle(attr.DefaultValue)), null);
                    }
                    else if (item.PropertyType == typeof(string))
                    {
                        // For a missing key with no DefaultValue, this sets an empty string, not
                        // null.
                        item?.SetValue(obj, ReadString(record, attr.Name ?? item.Name, Convert.ToString(attr.DefaultValue)), null);
                    }
                    else if (item.PropertyType == typeof(bool))
                    {
                        item?.SetValue(obj, ReadBoolean(record, attr.Name ?? item.Name, Convert.ToBoolean(attr.DefaultValue)), null);
                    }
                    else if (item.PropertyType == typeof(Vector3))
                    {
                        // A DefaultValue that is not a Vector3 falls back to Vector3.zero.
                        item?.SetValue(obj, ReadVector3(record, attr.Name ?? item.Name, attr.DefaultValue is Vector3 ? (Vector3)attr.DefaultValue : default(Vector3)), null);
                    }
                    else if (item.PropertyType.Name == "List`1")
                    {
                        // Any generic type named List`1 lands here, and its single type argument
                        // is the element type. InstanceType, when set, names the concrete class
                        // built for each element, and that class must be assignable to the element
                        // type or IList.Add rejects it.
                        Type itemType = item.PropertyType.GetGenericArguments()[0];
                        // A missing key or a non-array value yields an empty list rather than
                        // null, so the member is still replaced.
                        item?.SetValue(obj, ReadClassArray(record, attr.Name ?? item.Name, itemType, attr.InstanceType ?? itemType), null);
                    }
                    else if (item.PropertyType.IsEnum)
                    {
                        // Enums are read as plain integers with no attribute default: a missing
                        // key gives 0, and Enum.ToObject accepts 0 even when no enum member has
                        // that value.
                        item?.SetValue(obj, Enum.ToObject(item.PropertyType, (ReadInteger(record, attr.Name ?? item.Name))), null);
                    }
                    else
                    {
                        // Any other type is expected as JSON text stored in a string, or as an
                        // array, which ReadString turns back into text; the text is then parsed
                        // and converted recursively.
                        string jstr = ReadString(record, attr.Name ?? item.Name, "");

                        // An empty or missing value skips the member and keeps whatever the
                        // constructor set; DefaultValue is never used for these types.
                        if (!string.IsNullOrEmpty(jstr))
                        {
                            var childRecord = JsonMapper.ToObject(jstr);
                            // InstanceType lets an interface-typed or abstract member receive a
                            // concrete class, and the same member rules then apply one level down.
                            item?.SetValue(obj, ToObject(childRecord, attr.InstanceType ?? item.PropertyType), null);
                        }
                    }
                }
            }

            // Fields are handled after properties with the same type rules.
            var fields = objType.GetFields();
            foreach (var item in fields)
            {
                var attr = item.GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault() as DataMemberAttribute;

                if (attr != null)
                {
                    if (item.FieldType == typeof(byte))
                    {
                        item.SetValue(obj, Readbyte(record, attr.Name ?? item.Name, Convert.ToByte(attr.DefaultValue)));
                    }
                    else if (item.FieldType == typeof(Int32) || item.FieldType == typeof(short))
                    {
                        item.SetValue(obj, Convert.ChangeType(ReadInteger(record, attr.Name ?? item.Name, Convert.ToInt32(attr.DefaultValue)), item.FieldType));
                    }
                    else if (item.FieldType == typeof(UInt32) || item.FieldType == typeof(ushort))
                    {
                        item.SetValue(obj, Convert.ChangeType(ReadUint(record, attr.Name ?? item.Name, Convert.ToUInt32(attr.DefaultValue)), item.FieldType));
                    }
                    else if (item.FieldType == typeof(Int64))
                    {
                        item.SetValue(obj, ReadLong(record, attr.Name ?? item.Name, Convert.ToInt64(attr.DefaultValue)));
                    }
                    else if (item.FieldType == typeof(UInt64))
                    {
                        item.SetValue(obj, ReadULong(record, attr.Name ?? item.Name, Convert.ToUInt64(attr.DefaultValue)));
                    }
                    else if (item.FieldType == typeof(float))
                    {
                        item.SetValue(obj, ReadFloat(record, attr.Name ?? item.Name, Convert.ToSingle(attr.DefaultValue)));
                    }
                    else if (item.FieldType == typeof(string))
                    {
                        item.SetValue(obj, ReadString(record, attr.Name ?? item.Name, Convert.ToString(attr.DefaultValue)));
                    }
                    else if (item.FieldType == typeof(bool))
                    {
                        item.SetValue(obj, ReadBoolean(record, attr.Name ?? item.Name, Convert.ToBoolean(attr.DefaultValue)));
                    }
                    else if (item.FieldType == typeof(Vector3))
                    {
                        item.SetValue(obj, ReadVector3(record, attr.Name ?? item.Name, attr.DefaultValue is Vector3 ? (Vector3)attr.DefaultValue : default(Vector3)));
                    }
                    else if (item.FieldType.Name == "List`1")
                    {
                        Type itemType = item.FieldType.GetGenericArguments()[0];
                        item.SetValue(obj, ReadClassArray(record, attr.Name ?? item.Name, itemType, attr.InstanceType ?? itemType));
                    }
                    else if (item.FieldType.IsEnum)
                    {
                        item.SetValue(obj, Enum.ToObject(item.FieldType, (ReadInteger(record, attr.Name ?? item.Name))));
                    }
                    else
                    {
                        string jstr = ReadString(record, attr.Name ?? item.Name, "");

                        if (!string.IsNullOrEmpty(jstr))
                        {
                            var childRecord = JsonMapper.ToObject(jstr);
                            item.SetValue(obj, ToObject(childRecord, attr.InstanceType ?? item.FieldType));
                        }
                    }
                }
            }
            // This runs after every attribute-driven member has been set, so custom DeSerialize
            // code sees those values and can overwrite them.
            if (typeof(ICustomJsonSerializable).IsAssignableFrom(type))
            {
                (obj as ICustomJsonSerializable).DeSerialize(record);
            }

            return obj;

        }

        /// <summary>
        /// The untyped result is cast to T, so T must be the type to construct; InstanceType only
        /// applies to nested members.
        /// </summary>
        public static T ToObject<T>(this JsonData record)
        {
            return (T)ToObject(record, typeof(T));
        }
        public static void DeSerialize(JsonData json)
        {

        }

        public static void Serialize(JsonData json)
        {

        }

        /// <summary>
        /// An empty key returns json itself, which lets a reader treat the whole record as the
        /// value. A null record, a missing key or an empty record gives null, which each reader
        /// turns into its fallback.
        /// </summary>
        public static JsonData GetValue(JsonData json, string strKey)
        {
            if (strKey == "")
            {
                return json;
            }
            // json == null is tested first, so ContainsKey and IsNullOrEmpty are never called on a
            // null record.
            if (json == null || !json.ContainsKey(strKey) || JsonData.IsNullOrEmpty(json))
            {
                return null;
            }

            return json[strKey];
        }

        #region 解析类

        /// <summary>
        /// 解析 JsonData 的 string 
        /// </summary>
        /// <param name="json">json的数据</param>
        /// <param name="strKey">键值</param>
        /// <param name="Default">当前的值</param>
        public static string ReadString(JsonData json, string strKey, string Default = "")
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;

            // Arrays come back as their JSON text, e.g. [1,2] becomes "[1,2]"; ToObject's
            // nested-object branch and ReadVector3FrString parse that text again.
            if (value.IsArray)
                return value.ToJson();

            return value.AsString;
        }

        /// <summary>
        /// Unlike ReadString, every value is serialised, so a string value comes back with its JSON
        /// quotes.
        /// </summary>
        public static string ReadJsonString(JsonData json, string strKey, string Default = "")
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;

            return value.ToJson();
        }

        /// <summary>
        /// 解析 JsonData 数据
        /// 可以用来解析表中字符类型表示的 JsonObject
        /// </summary>
        /// <returns>The json data.</returns>
        /// <param name="json">Json.</param>
        /// <param name="strKey">String key.</param>
        /// <param name="Default">Default.</param>
        public static JsonData ReadJsonData(JsonData json, string strKey, string Default = "")
        {
            var value = GetValue(json, strKey);
            if (value == null) return null;

            // A string value is treated as embedded JSON and parsed, and any other value is
            // returned as it is, so callers get a JsonData either way. Malformed text makes
            // JsonMapper throw.
            if (value.IsString)
            {
                value = JsonMapper.ToObject(value.AsString.Replace("\n", "").Replace("\r", ""));
                return value;

            }

            return value;
        }

        /// <summary>
        /// 解析 JsonData 的 Boolean 
        /// </summary>
        /// <param name="json">json的数据</param>
        /// <param name="strKey">键值</param>
        /// <param name="Default">当前的值</param>
        public static bool ReadBoolean(JsonData json, string strKey, bool Default = false)
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;
            return value.AsBool;
        }

        /// <summary>
        /// 解析 JsonData 的 int 
        /// </summary>
        /// <param name="json">json的数据</param>
        /// <param name="strKey">键值</param>
        /// <param name="Default">当前的值</param>
        public static int ReadInteger(JsonData json, string strKey, int Default = 0)
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;

            return value.AsInt;
        }


        public static long ReadLong(JsonData json, string strKey, long Default = 0)
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;

            return value.AsLong;
        }

        /// <summary>
        /// 解析 JsonData 的 float 
        /// </summary>
        /// <param name="json">json的数据</param>
        /// <param name="strKey">键值</param>
        /// <param name="Default">当前的值</param>
        public static float ReadFloat(JsonData json, string strKey, float Default = 0.0f)
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;

            return value.AsFloat;
        }

        /// <summary>
        /// 解析 JsonData 的 uint 
        /// </summary>
        /// <param name="json">json的数据</param>
        /// <param name="strKey">键值</param>
        /// <param name="Default">当前的值</param>
        public static uint ReadUint(JsonData json, string strKey, uint Default = 0)
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;

            // Any conversion to uint is done by AsUint.
            return value.AsUint;
        }

        public static ulong ReadULong(JsonData json, string strKey, ulong Default = 0)
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;

            // The long is cast without a check, so in the default unchecked context a stored -1
            // becomes 18446744073709551615.
            return (ulong)value.AsLong;
        }

        /// <summary>
        /// ReadUShort, ReadShort and Readbyte parse the value's text with the current culture.
        /// Unlike the int and uint readers, they throw FormatException or OverflowException on bad
        /// input, e.g. "70000" for a ushort.
        /// </summary>
        public static ushort ReadUShort(JsonData json, string strKey, ushort Default = 0)
        {
            var value = GetValue(json, strKey);
            if (value == null)
            {
                return Default;
            }

            return ushort.Parse(value.AsString);
        }


        public static short ReadShort(JsonData json, string strKey, short Default = 0)
        {
            var value = GetValue(json, strKey);
            if (value == null)
            {
                return Default;
            }

            return short.Parse(value.AsString);
        }


        public static byte Readbyte(JsonData json, string strKey, byte Default = 0)
        {
            var value = GetValue(json, strKey);
            if (value == null)
            {
                return Default;
            }

            return byte.Parse(value.AsString);
        }

        public static Vector3 ReadVector3(JsonData json, string strKey, Vector3 Default = default(Vector3))
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;
            // Expects an object with x, y and z keys; ReadVector3FrString also accepts the string
            // and array forms.
            return new Vector3(value["x"].AsFloat, value["y"].AsFloat, value["z"].AsFloat);
        }

        public static Vector3 ReadVector3FrString(JsonData json, string strKey, Vector3 Default = default(Vector3))
        {
            var value = GetValue(json, strKey);
            if (value == null) return Default;

            // The object form is tried first. Otherwise the value is turned into text, and an
            // array goes through ToJson, so [1,2,3] becomes "[1,2,3]".
            if (value.ContainsKey("x") && value.ContainsKey("y") && value.ContainsKey("z"))
            {
                return new Vector3(value["x"].AsFloat, value["y"].AsFloat, value["z"].AsFloat);
            }
            else
            {
                string vStr = "";
                if (value.IsArray)
                {
                    vStr = value.ToJson();
                }
                else
                {
                    vStr = value.AsString;
                }

                // The string overload gets no Default here, so unparseable text yields
                // Vector3.zero rather than this method's Default.
                return ReadVector3FrString(vStr);
            }
        }

        public static Vector3 ReadVector3FrString(string _strPos, Vector3 Default = default(Vector3))
        {

            if (string.IsNullOrEmpty(_strPos))
                return Default;
            // Brackets and quotes are stripped before splitting, so both "[1.5,2,-3]" and the
            // ToJson form ["1.5","2","-3"] give three parts. Any other count of parts returns
            // Default.
            string[] posArr = _strPos.Replace("[", "").Replace("]", "").Replace("\"", "").Split(',');
            if (posArr.Length != 3)
            {
                return Default;
            }
            try
            {
                // float.Parse uses the invariant culture, so the decimal separator never clashes
                // with the comma splitter.
                return new Vector3(float.Parse(posArr[0], CultureInfo.InvariantCulture), float.Parse(posArr[1], CultureInfo.InvariantCulture), float.Parse(posArr[2], CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                // A part that is not a number fails here: "1;2,3,4" splits into three parts, but
                // "1;2" does not parse. The exception is logged and Default returned.
                Debug.LogException(ex);
                return Default;
            }
        }

        /// <summary>
        /// 解析CLASS类数组
        /// </summary>
        /// <returns>The class array.</returns>
        /// <param name="itemType">Item type.</param>
        public static IList ReadClassArray(JsonData json, string strKey, Type itemType, Type itemInstanceType)
        {
            // The list is built with MakeGenericType so its type is exactly List of itemType and
            // can be assigned by reflection to a member declared that way.
            IList arr = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(new Type[] { itemType }));

            // Null or empty input, a missing key and a non-array value all return this empty list;
            // null is never returned.
            if (json == null || JsonData.IsNullOrEmpty(json))
            {
                return arr;
            }
            // An empty key means json itself must be the array, which is how a top-level JSON
            // array is read.
            if (strKey == "")
            {
                if (json.IsArray)
                {
                    var jsonArr = json;
                    foreach (JsonData itemRecord in jsonArr)
                    {
                        // Each element is built as itemInstanceType through ToObject, so its
                        // members follow the same attribute rules.
                        object subtableData = ToObject(itemRecord, itemInstanceType);

                        arr.Add(subtableData);
                    }
                }
            }
            else
            {
                if (!json.ContainsKey(strKey))
                    return arr;

                if (json[strKey].IsArray)
                {
                    var jsonArr = json[strKey];
                    foreach (JsonData itemRecord in jsonArr)
                    {
                        object subtableData = ToObject(itemRecord, itemInstanceType);

                        arr.Add(subtableData);
                    }
                }
            }
            return arr;
        }
        /// <summary>
        /// Elements are built as their declared type, which therefore needs a public parameterless
        /// constructor.
        /// </summary>
        public static IList ReadClassArray(JsonData json, string strKey, Type itemType)
        {
            return ReadClassArray(json, strKey, itemType, itemType);
        }

        /// <summary>
        /// Reads vector strings as written by WriteBaseVector3Array. Null or empty json gives an
        /// empty list, but a non-array value logs an error and gives null, so callers must handle
        /// both.
        /// </summary>
        public static List<Vector3> ReadBaseVector3Array(JsonData json, string strKey)
        {
            try
            {
                List<Vector3> arr = new List<Vector3>();
                if (json == null || JsonData.IsNullOrEmpty(json))
                {
                    return arr;
                }
                if (!json[strKey].IsArray)
                {
                    Debug.LogError("不是List类型的Json格式");
                    return null;
                }
                foreach (JsonData itemRecord in json[strKey])
                {
                    // Parse failures do not stop the loop: the string overload returns
                    // Vector3.zero for an unreadable entry, and that value is added.
                    Vector3 V3 = ReadVector3FrString(itemRecord.AsString);

                    arr.Add(V3);
                }

                return arr;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the key lookup, turns the whole result into
                // null.
                Debug.LogException(ex);
                return null;
            }
        }

        public static List<Vector2> ReadBaseVector2Array(JsonData json, string strKey)
        {
            return null;
        }

        /// <summary>
        /// Follows the same rules as ReadBaseVector3Array: an empty list for null or empty json,
        /// and null for a non-array value or any exception.
        /// </summary>
        public static List<int> ReadBaseIntArray(JsonData json, string strKey)
        {
            try
            {
                List<int> arr = new List<int>();
                if (json == null || JsonData.IsNullOrEmpty(json))
                {
                    return arr;
                }
                if (!json[strKey].IsArray)
                {
                    Debug.LogError("不是List类型的Json格式");
                    return null;
                }
                foreach (JsonData itemRecord in json[strKey])
                {
                    int value = itemRecord.AsInt;
                    arr.Add(value);
                }
                return arr;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Follows the same rules as ReadBaseIntArray, with each element read through AsUint.
        /// </summary>
        public static List<uint> ReadBaseUIntArray(JsonData json, string strKey)
        {
            try
            {
                List<uint> arr = new List<uint>();
                if (json == null || JsonData.IsNullOrEmpty(json))
                {
                    return arr;
                }
                if (!json[strKey].IsArray)
                {
                    Debug.LogError("不是List类型的Json格式");
                    return null;
                }
                foreach (JsonData itemRecord in json[strKey])
                {
                    uint value = itemRecord.AsUint;
                    arr.Add(value);
                }
                return arr;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }

        }

        public static List<long> ReadBaseLongArray(JsonData json, string strKey)
        {
            // Has the same shape rules but no try block, so exceptions from the lookup or from
            // AsLong reach the caller.
            List<long> arr = new List<long>();
            if (json == null || JsonData.IsNullOrEmpty(json))
            {
                return arr;
            }
            if (!json[strKey].IsArray)
            {
                Debug.LogError("不是List类型的Json格式");
                return null;
            }
            foreach (JsonData itemRecord in json[strKey])
            {
                long value = itemRecord.AsLong;
                arr.Add(value);
            }
            return arr;
        }

        public static List<ulong> ReadBaseULongArray(JsonData json, string strKey)
        {
            List<ulong> arr = new List<ulong>();
            if (json == null || JsonData.IsNullOrEmpty(json))
            {
                return arr;
            }
            if (!json[strKey].IsArray)
            {
                Debug.LogError("不是List类型的Json格式");
                return null;
            }
            foreach (JsonData itemRecord in json[strKey])
            {
                // Reads each element as a long and casts it without a check, so -1 becomes
                // ulong.MaxValue in the default unchecked context.
                ulong value = (ulong)itemRecord.AsLong;
                arr.Add(value);
            }
            return arr;

        }

        /// <summary>
        /// 解析 float数组
        /// </summary>
        /// <param name="json"></param>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static List<float> ReadBaseFloatArray(JsonData json, string strKey)
        {
            // Follows the same rules as ReadBaseLongArray, with no exception handling.
            List<float> arr = new List<float>();
            if (json == null || JsonData.IsNullOrEmpty(json))
            {
                return arr;
            }
            if (!json[strKey].IsArray)
            {
                Debug.LogError("不是List类型的Json格式");
                return null;

            }
            foreach (JsonData itemRecord in json[strKey])
            {
                float value = itemRecord.AsFloat;
                arr.Add(value);
            }

            return arr;


        }

        /// <summary>
        /// 解析 String数组
        /// </summary>
        /// <param name="json"></param>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static List<string> ReadBaseStringArray(JsonData json, string strKey)
        {
            List<string> arr = new List<string>();
            if (json == null || JsonData.IsNullOrEmpty(json))
            {
                return arr;
            }

            // Unlike the other array readers, the key is checked before indexing, and a missing
            // key, like a non-array value, returns null without logging.
            if (!json.ContainsKey(strKey) || !json[strKey].IsArray)
            {
                return null;

            }
            foreach (JsonData itemRecord in json[strKey])
            {
                string value = itemRecord.AsString;
                arr.Add(value);
            }

            return arr;

        }
        #endregion

        #region 写类
        public static void WriteVector3FrString(JsonData json, string strKey, Vector3 value)
        {
            // Writes the vector as one string, e.g. (1.5, 0, -2) becomes "[1.5,0,-2]", the form
            // ReadVector3FrString splits back into three parts. Any existing value at strKey is
            // replaced.
            json[strKey] = "[" + value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture) + "," + value.z.ToString(CultureInfo.InvariantCulture) + "]";
        }

        /// <summary>
        /// 写入普通数组
        /// </summary>
        /// <param name="json"></param>
        /// <param name="strKey"></param>
        /// <param name="objList"></param>
        public static void WriteBaseArray<T>(JsonData json, string strKey, List<T> objList)
        {
            int count = objList.Count;
            // strKey is reset to a fresh JsonData, so earlier contents are dropped rather than
            // appended to.
            json[strKey] = new JsonData();
            for (int i = 0; i < count; i++)
            {
                T value = objList[i];
                // Null elements are skipped, so a list of int? holding 1, null and 3 writes two
                // entries.
                if (value == null) continue;
                json[strKey].Add(value);
            }
        }

        /// <summary>
        /// 写入Vector3列表
        /// </summary>
        /// <param name="json"></param>
        /// <param name="strKey"></param>
        /// <param name="vList"></param>
        public static void WriteBaseVector3Array(JsonData json, string strKey, List<Vector3> vList)
        {
            int count = vList.Count;
            json[strKey] = new JsonData();
            // Each vector becomes one bracketed string element, the format ReadBaseVector3Array
            // reads back element by element.
            foreach (Vector3 v in vList)
            {
                // ToString uses the invariant culture, matching the culture used when
                // reading.
                var tmpStr = "[" + v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture) + "," + v.z.ToString(CultureInfo.InvariantCulture) + "]";
                json[strKey].Add(tmpStr);
            }
        }

        /// <summary>
        /// 写入Vector2列表
        /// </summary>
        /// <param name="json"></param>
        /// <param name="strKey"></param>
        /// <param name="vList"></param>
        public static void WriteBaseVector2Array(JsonData json, string strKey, List<Vector2> vList)
        {
            int count = vList.Count;
            json[strKey] = new JsonData();
            foreach (Vector2 v in vList)
            {
                // Writes two-part strings such as "[1,2]", which ReadVector3FrString rejects
                // because it needs exactly three parts.
                var tmpStr = "[" + v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture) + "]";
                json[strKey].Add(tmpStr);
            }
        }
        #endregion
    }
}
