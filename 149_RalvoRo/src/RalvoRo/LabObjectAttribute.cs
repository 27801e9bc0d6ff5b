/*
 * Marks fields or properties for copying to and from LitJson data under a chosen key, using
 * reflection for the reads and writes. Attribute2Json writes a marked member's current value into
 * a JsonData node. Json2Attribute reads it back, choosing a conversion from the member's runtime
 * type. The two directions mirror each other in that arrays and classes are written as JSON
 * strings and must be parsed back from strings. Members whose Can2Json is false are skipped both
 * ways.
 */
using LitJson;
using System;
using System.Reflection;

namespace RalvoRo {
    public class LabObjectAttribute : Attribute {
        private string _jsonKeyName;
        private bool _isEnmu = false;
        private bool _can2Json = true;

        public string JsonKeyName {
            get {
                return _jsonKeyName;
            }
            set {
                _jsonKeyName = value;
            }
        }

        public bool Can2Json {
            get {
                return _can2Json;
            }
            set {
                _can2Json = value;
            }
        }

        public bool IsEnmu {
            get {
                return _isEnmu;
            }
            set {
                _isEnmu = value;
            }
        }

        /// <summary>
        /// Does nothing unless the member carries this attribute with Can2Json set. A member that
        /// is not a FieldInfo is treated as a PropertyInfo.
        /// </summary>
        public static void Attribute2Json(ref JsonData jsonData, MemberInfo fieldInfo, object LabObj) {
            LabObjectAttribute keyAtr = Attribute.GetCustomAttribute(fieldInfo, typeof(LabObjectAttribute)) as LabObjectAttribute;
            if (keyAtr != null && keyAtr.Can2Json) {
                object valueObj;
                if (fieldInfo is FieldInfo) {
                    valueObj = (fieldInfo as FieldInfo).GetValue(LabObj);
                }
                else {
                    valueObj = (fieldInfo as PropertyInfo).GetValue(LabObj, null);
                }

                // The runtime type of the value, not the declared member type, picks the branch
                // below.
                Type objType = valueObj.GetType();
                if (keyAtr.IsEnmu) {
                    jsonData[keyAtr.JsonKeyName] = (int)valueObj;
                }
                else if (objType.Namespace != null && objType.Namespace.Equals("System")) {
                    if (objType.Name.Equals("Double", StringComparison.OrdinalIgnoreCase)) {
                        jsonData[keyAtr.JsonKeyName] = (double)valueObj;
                    }
                    else if (objType.Name.StartsWith("Int", StringComparison.OrdinalIgnoreCase)) {
                        if (objType.IsArray) {
                            jsonData[keyAtr.JsonKeyName] = JsonMapper.ToJson(valueObj);
                        }
                        else if (valueObj is int) {
                            jsonData[keyAtr.JsonKeyName] = (int)valueObj;
                        }
                        else {
                            // Integer types other than int, such as Int64 or Int16, are widened to
                            // long.
                            jsonData[keyAtr.JsonKeyName] = Convert.ToInt64(valueObj);
                        }
                    }
                    else if (objType.Name.Equals("Boolean", StringComparison.OrdinalIgnoreCase)) {
                        jsonData[keyAtr.JsonKeyName] = (bool)valueObj;
                    }
                    else if (objType.Name.Equals("Single", StringComparison.OrdinalIgnoreCase)) {
                        jsonData[keyAtr.JsonKeyName] = (float)valueObj;
                    }
                    else {
                        // Covers String and any other System type, which are stored as their
                        // ToString text.
                        jsonData[keyAtr.JsonKeyName] = valueObj.ToString();
                    }
                }
                else if (objType.IsClass) {
                    jsonData[keyAtr.JsonKeyName] = JsonMapper.ToJson(valueObj);
                }
                else {
                    // Value types outside System, such as Unity structs, are not written; only a
                    // warning is logged.
                    U3DUtil.LogAppWarn("自定义类型变量需要转成Json字符串！" + objType.FullName);
                }
            }
        }

        /// <summary>
        /// Leaves the member untouched when the key is absent. The member's current value is read
        /// first only to learn its runtime type, so the member must already hold a non-null value,
        /// as the initialisers in LabObjZip provide.
        /// </summary>
        public static void Json2Attribute(JsonData jsonData, MemberInfo item, object LabObj) {
            LabObjectAttribute keyAtr = Attribute.GetCustomAttribute(item, typeof(LabObjectAttribute)) as LabObjectAttribute;
            if (keyAtr != null && keyAtr.Can2Json && jsonData.ContainsKey(keyAtr.JsonKeyName)) {
                object valueObj;
                if (item is FieldInfo) {
                    valueObj = (item as FieldInfo).GetValue(LabObj);
                }
                else {
                    valueObj = (item as PropertyInfo).GetValue(LabObj, null);
                }

                Type objType = valueObj.GetType();
                object convertedValue;
                if (keyAtr.IsEnmu) {
                    convertedValue = (int)jsonData[keyAtr.JsonKeyName];
                }
                else if (objType.Namespace != null && objType.Namespace.Equals("System")) {
                    //使用Convert可能会出错：string to float 带小数，string to int带小数
                    if (objType.Name.Equals("Double", StringComparison.OrdinalIgnoreCase)) {
                        convertedValue = jsonData[keyAtr.JsonKeyName].IsDouble ? (double)jsonData[keyAtr.JsonKeyName] : Convert.ToDouble(jsonData[keyAtr.JsonKeyName].ToString());
                    }
                    else if (objType.Name.Equals("Single", StringComparison.OrdinalIgnoreCase)) {
                        convertedValue = (float)Convert.ToDouble(jsonData[keyAtr.JsonKeyName].ToString());
                    }
                    else if (objType.Name.StartsWith("Int", StringComparison.OrdinalIgnoreCase)) {
                        convertedValue = (int)jsonData[keyAtr.JsonKeyName];
                    }
                    else if (objType.Name.Equals("Boolean", StringComparison.OrdinalIgnoreCase)) {
                        //服务器返回数字0||1 JsonData类型是String，IPhone6 12.3
                        bool convert;
                        if (jsonData[keyAtr.JsonKeyName].GetJsonType() == JsonType.Boolean) {
                            convert = (bool)jsonData[keyAtr.JsonKeyName];
                        }
                        else {
                            // Non-boolean JSON is read as text and converted to int, so "1" or 1
                            // gives true while "0" or 2 gives false.
                            convert = (Convert.ToInt32(jsonData[keyAtr.JsonKeyName].ToString()) == 1);
                        }

                        convertedValue = convert;
                    }
                    else {
                        // Handles strings and other System types by casting the JSON value to
                        // string and converting it, so "4096" becomes uint 4096 for CRC.
                        convertedValue = Convert.ChangeType((string)jsonData[keyAtr.JsonKeyName], valueObj.GetType());
                    }
                }
                else if (objType.IsClass) {
                    // Class members are rebuilt from a JSON string, mirroring how Attribute2Json
                    // wrote them.
                    convertedValue = U3DUtil.JsonToObject(objType, (string)jsonData[keyAtr.JsonKeyName]);
                }
                else {
                    convertedValue = JsonMapper.ToObject<string>(((string)jsonData[keyAtr.JsonKeyName]));
                }

                // Writes the converted value back through the same field or property that was used
                // to read the type.
                if (item is FieldInfo) {
                    (item as FieldInfo).SetValue(LabObj, convertedValue);
                }
                else {
                    (item as PropertyInfo).SetValue(LabObj, convertedValue, null);
                }
            }
        }
    }
}
