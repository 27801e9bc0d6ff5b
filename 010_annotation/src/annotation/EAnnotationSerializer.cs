/*
 * Converts annotations to and from EAnnotationData, which stores each target and content as its
 * runtime type's full name plus a JSON text of its fields. Serialize walks an object's instance
 * fields through AssemblyUtils.GetClassFieldInfo and ObjectToData. Leaves become JSON values, and
 * nested classes and custom structs become nested objects. Reading runs the other way:
 * EAnnotationData2Object resolves the type name and builds an instance with its parameterless
 * constructor. DeSerializeOverWrite then lets DataToObject overwrite the fields present in the
 * JSON, and the rest keep their constructed values. Fields marked EAnnotationNoSerializeAttribute
 * are skipped in both directions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace annotation
{
    public class EAnnotationSerializer
    {
        public class VLComReferenceSerializedData
        {
            public string fileID = string.Empty;
            public string scriptType = string.Empty;
            public string assembly = string.Empty;
        }
        /// <summary>
        /// Treats a value type as custom when it is not primitive or an enum and its namespace is
        /// null or does not start with "System". Unity's Color32 therefore counts and is written as
        /// a nested object of its fields, while decimal or DateTime stay leaves.
        /// </summary>
        private static bool IsCustomStruct(Type type)
        {
            try
            {
                if (type.IsValueType && (!type.IsPrimitive) && (!type.IsEnum))
                {
                    if (type.Namespace == null || (type.Namespace != null && !type.Namespace.StartsWith("System")))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("error:" + type.FullName);
            }
            return false;
        }
        private static bool IsFieldContainAttribute(FieldInfo field, Type t)
        {
            if (field == null)
            {
                return false;
            }
            object[] objs = field.GetCustomAttributes(t, true);
            if (objs == null || objs.Length == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only the EAnnotationNoSerializeAttribute marker, looked up with inheritance, removes a
        /// field; its access level does not matter.
        /// </summary>
        private static bool IsFieldSerialized(System.Object obj, FieldInfo field)
        {
            if (field == null || obj == null)
            {
                return false;
            }

            if (IsFieldContainAttribute(field, typeof(EAnnotationNoSerializeAttribute)))
            {
                return false;
            }

            return true;
        }
        private bool GetArrayElementType(FieldInfo field, out Type elementType)
        {
            if (field.FieldType.IsArray && field.FieldType.FullName.EndsWith("[]"))
            {
                string elemName = field.FieldType.FullName.Substring(0, field.FieldType.FullName.Length - 2);
                elementType = Type.GetType((elemName + "," + field.FieldType.Assembly.GetName().Name));
                return true;
            }
            elementType = null;
            return false;
        }
        /// <summary>
        /// Writes one field of objValue into jObject. Leaf values (primitives, enums, strings,
        /// arrays, System structs) become JSON values. Classes and custom structs become nested objects,
        /// built recursively. Recursion follows values down to nulls, so the object graph must be
        /// acyclic.
        /// </summary>
        private static void ObjectToData(System.Object objValue, FieldInfo field, JObject jObject)
        {
            if (jObject == null || objValue == null || field == null)
            {
                return;
            }

            Type fieldType = field.FieldType;
            if (!IsFieldSerialized(objValue, field))
            {
                return;
            }

            // string and arrays are classes, so they have to be named here to be treated as leaves.
            if ((!fieldType.IsClass && !IsCustomStruct(fieldType)) || fieldType == typeof(string) || fieldType.IsArray)
            {
                System.Object filedObj = field.GetValue(objValue);
                // A null leaf writes no key, so on reading the field keeps its constructed value.
                if (filedObj == null)
                {
                    return;
                }

                try
                {
                    if (fieldType == typeof(float))
                    {
                        double t = System.Convert.ToDouble(filedObj);
                        jObject.Add(field.Name, t);
                    }
                    else if (fieldType.IsEnum)
                    {
                        // Enums are written by name. A value with no name, such as a cast number,
                        // becomes an empty string, and JsonDataToValueWithValueType later turns
                        // that into null.
                        string enumstr = Enum.GetName(fieldType, filedObj);
                        jObject.Add(field.Name, enumstr == null ? "" : enumstr);
                    }
                    else if (fieldType == typeof(string))
                    {
                        jObject.Add(field.Name, filedObj.ToString());
                    }
                    else
                    {
                        // Other leaves (int, bool, long, double, arrays and the like) go through
                        // Newtonsoft's default conversion.
                        jObject.Add(field.Name, JToken.FromObject(filedObj));
                    }
                }
                catch (Exception e)
                {
                    // A conversion error is logged, and the field is left out of the JSON.
                    Debug.LogError(field.Name + "  type : " + field.FieldType.FullName);
                }
            }
            else if (fieldType.IsClass || IsCustomStruct(fieldType))
            {
                // The nested object is added even when the field's value is null. Each child call
                // returns early on the null parent, so the key holds an empty object {}. On
                // reading, that empty object produces a fresh instance for a type with at least
                // one field, not null.
                JObject newJObject = new JObject();

                Dictionary<string, FieldInfo> fieldInfos = AssemblyUtils.GetClassFieldInfo(field.FieldType);
                foreach (FieldInfo childField in fieldInfos.Values)
                {
                    ObjectToData(field.GetValue(objValue), childField, newJObject);
                }

                jObject.Add(field.Name, newJObject);
            }
        }

        /// <summary>
        /// The runtime type's full name is stored with each target and content so that
        /// EAnnotationData2Object can rebuild the same kind. Null or empty lists give empty data
        /// lists.
        /// </summary>
        public static EAnnotationData Object2EAnnotationData(EAnnotation anno)
        {
            EAnnotationData data = new EAnnotationData();
            data.guid = anno.guid;
            data.ebookGuid = anno.ebookGuid;
            data.listTarget = new List<EAnnotationTargetData>();
            data.listContent = new List<EAnnotationContentData>();
            if (anno.listTarget != null && anno.listTarget.Count > 0)
            {
                foreach (var target in anno.listTarget)
                {
                    var targetData = new EAnnotationTargetData();
                    targetData.targetGUID = target.targetGUID;
                    targetData.targetType = target.GetType().FullName;
                    targetData.paramJson = Serialize(target) as string;
                    data.listTarget.Add(targetData);
                }
            }

            if (anno.listContent != null && anno.listContent.Count > 0)
            {
                foreach (var content in anno.listContent)
                {
                    var contentData = new EAnnotationContentData();
                    contentData.contentGUID = content.contentGUID;
                    contentData.contentType = content.GetType().FullName;
                    contentData.paramJson = Serialize(content) as string;
                    data.listContent.Add(contentData);
                }
            }
            return data;
        }

        public static EAnnotation EAnnotationData2Object(EAnnotationData data)
        {

            EAnnotation anno = new EAnnotation();
            anno.guid = data.guid;
            anno.ebookGuid = data.ebookGuid;
            anno.listTarget = new List<EAnnotationTarget>();
            anno.listContent = new List<EAnnotationContent>();
            if (data.listTarget != null && data.listTarget.Count > 0)
            {
                foreach (var targetData in data.listTarget)
                {
                    // The stored name has no assembly part, so Type.GetType finds only types in
                    // the executing assembly or the core library. Any other name is skipped
                    // without notice, as are objects that are not an EAnnotationTarget.
                    var type = Type.GetType(targetData.targetType);
                    if (type == null)
                    {
                        continue;
                    }

                    var obj = CreateInitiate(type);
                    DeSerializeOverWrite(targetData.paramJson, obj);
                    var target = obj as EAnnotationTarget;
                    if (target != null)
                    {
                        anno.listTarget.Add(target);
                    }
                }
            }
            if (data.listContent != null && data.listContent.Count > 0)
            {
                foreach (var contentData in data.listContent)
                {
                    var type = Type.GetType(contentData.contentType);
                    if (type == null)
                    {
                        continue;
                    }

                    var obj = CreateInitiate(type);
                    DeSerializeOverWrite(contentData.paramJson, obj);
                    var content = obj as EAnnotationContent;
                    if (content != null)
                    {
                        anno.listContent.Add(content);
                    }
                }
            }
            return anno;
        }

        /// <summary>
        /// Null gives an empty string rather than JSON. Only instance fields are written, recursing
        /// through ObjectToData.
        /// </summary>
        public static object Serialize(object classInstance)
        {
            if (classInstance == null)
            {
                return string.Empty;
            }

            Type type = classInstance.GetType();

            JObject jObject = new JObject();

            Dictionary<string, FieldInfo> fieldInfos = AssemblyUtils.GetClassFieldInfo(type);

            foreach (FieldInfo field in fieldInfos.Values)
            {

                ObjectToData(classInstance, field, jObject);
            }
            return jObject.ToString();
        }
        /// <summary>
        /// Converts a leaf token to the field's type. Only float, double, string, int, uint, long,
        /// bool, byte, enums and arrays are read. Any other leaf type comes back null, even though
        /// ObjectToData writes it.
        /// </summary>
        private static System.Object JsonDataToValueWithValueType(JToken jToken, Type t)
        {
            if (jToken == null)
            {
                return null;
            }
            if (t == typeof(float))
            {
                return jToken.Value<float>();
            }
            else if (t == typeof(double))
            {
                return jToken.Value<double>();
            }
            else if (t == typeof(string))
            {
                return jToken.Value<string>();
            }
            else if (t == typeof(int))
            {
                return jToken.Value<int>();
            }
            else if (t == typeof(uint))
            {
                return jToken.Value<uint>();
            }
            else if (t == typeof(long))
            {
                return jToken.Value<long>();
            }
            else if (t == typeof(bool))
            {
                return jToken.Value<bool>();
            }
            else if (t == typeof(byte))
            {
                return jToken.Value<byte>();
            }
            else if (t.IsArray && jToken.Type == JTokenType.Array)
            {
                return jToken.ToObject(t);
            }
            else if (t.IsEnum)
            {
                // Enum tokens are read as names, matching how ObjectToData writes them.
                // Enum.IsDefined is case-sensitive, so only an exact name is accepted.
                string enumstr = jToken.Value<string>();
                if (Enum.IsDefined(t, enumstr))
                {
                    return Enum.Parse(t, enumstr);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// obj is the object whose field is set, and jToken is the JSON object that holds that
        /// field's key. A missing key returns early, so fields absent from the JSON keep their
        /// current values.
        /// </summary>
        private static void DataToObject(ref System.Object obj, FieldInfo field, JToken jToken)
        {
            if (obj == null || field == null || jToken == null || jToken[field.Name] == null)
            {
                return;
            }

            // From here on jToken is the field's own value, so nested calls look up child names
            // inside the nested JSON object.
            jToken = jToken[field.Name];
            if (!IsFieldSerialized(obj, field))
            {
                return;
            }

            Type fieldType = field.FieldType;
            if ((!fieldType.IsClass && !IsCustomStruct(fieldType)) || fieldType == typeof(string) || fieldType.IsArray)
            {

                // An unsupported leaf type or an unknown enum name gives null, and SetValue is
                // still attempted with it. A failure is logged.
                System.Object filedObj = JsonDataToValueWithValueType(jToken, fieldType);
                try
                {
                    field.SetValue(obj, filedObj);
                }
                catch (Exception e)
                {
                    Debug.LogError(field.Name + "  type setValue: " + field.FieldType.FullName);
                }
            }
            else if (fieldType.IsClass || IsCustomStruct(fieldType))
            {

                Dictionary<string, FieldInfo> fieldInfos = AssemblyUtils.GetClassFieldInfo(fieldType);

                // GetValue returns a boxed copy for a struct such as Color32, so the children are
                // written into that box and SetValue stores it back into obj. Without the
                // write-back the struct field would not change. A null class field is replaced by
                // a new instance from its parameterless constructor.
                System.Object filedObj = field.GetValue(obj);
                foreach (FieldInfo childField in fieldInfos.Values)
                {
                    if (filedObj == null)
                    {
                        filedObj = CreateInitiate(fieldType);
                    }

                    if (filedObj == null || jToken == null)
                    {
                        continue;
                    }

                    DataToObject(ref filedObj, childField, jToken);

                    field.SetValue(obj, filedObj);
                }
            }
        }
        /// <summary>
        /// Needs a public parameterless constructor, because GetConstructor(Type.EmptyTypes) finds
        /// only public ones and without one the Invoke call fails.
        /// </summary>
        private static object CreateInitiate(Type t)
        {
            return t.GetConstructor(Type.EmptyTypes).Invoke(null);
        }
        /// <summary>
        /// Fills objectInstance in place from JSON text written by Serialize. Malformed text makes
        /// JToken.Parse throw. An empty JSON object has no values, so nothing changes.
        /// </summary>
        public static void DeSerializeOverWrite(string strParamData, System.Object objectInstance)
        {
            if (objectInstance == null)
            {
                return;
            }

            Type type = objectInstance.GetType();

            JToken jObject = JToken.Parse(strParamData);
            Dictionary<string, FieldInfo> fieldInfos = AssemblyUtils.GetClassFieldInfo(type);

            foreach (FieldInfo field in fieldInfos.Values)
            {
                if (jObject != null && jObject.HasValues)
                {
                    System.Object obj = objectInstance;
                    DataToObject(ref obj, field, jObject);
                }
            }
        }
    }
}
