/*
 * Maps LitJson JsonData onto existing .NET objects by reflection, and builds key strings from
 * marked members. Member lists are found once per type and kept in two static caches that all
 * later calls share. type_properties maps JSON key names to members and is filled through
 * GetCustomAttribute, while type_Member holds the members used by GetLabParamStringKey.
 * ToObjFromJson walks the keys of a JSON object and hands each key that matches a member marked
 * with LabObjectAttribute to ToMemInfFromJson. That method converts the value according to the
 * member's current runtime type and may recurse back into ToObjFromJson for nested objects.
 */
namespace RalvoRo
{
    using LitJson;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class JsonDataConveter
    {
        /// <summary>
        /// Per type, the properties and then the fields, public or not, that carry
        /// LabParameterSettingAttribute; filled on first use by GetLabParamAttributeMemberInfo.
        /// </summary>
        private static Dictionary<Type, List<MemberInfo>> type_Member = new Dictionary<Type, List<MemberInfo>>();
        /// <summary>
        /// Per type, every public property except those named "Item" and every public field, keyed
        /// by the attribute's JsonKeyName or, without the attribute, by the member name; filled
        /// once by AddTypeProperties and never refreshed.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, PropertyMetadata>> type_properties = new Dictionary<Type, Dictionary<string, PropertyMetadata>>();

        /// <summary>
        /// Looks the value up first under the property's own name and, only if that key is absent,
        /// under the JsonKeyName of its LabObjectAttribute; with neither key the property is left
        /// untouched. When Match holds, the JsonData node itself is assigned, so the property must
        /// accept JsonData; otherwise the node's text is parsed by U3DUtil.JsonToObject into the
        /// property's type.
        /// </summary>
        public static void ToProperty(JsonData jsonData, PropertyInfo property, object LabObj)
        {
            if (jsonData.ContainsKey(property.Name))
            {
                JsonData data = jsonData[property.Name];
                if (Match(property.DeclaringType, data.GetJsonType()))
                {
                    property.SetValue(LabObj, data, null);
                }
                else
                {
                    // The (string) cast is LitJson's explicit conversion, which works only on
                    // string nodes; a number or object node here makes the cast throw before
                    // JsonToObject runs.
                    property.SetValue(LabObj, U3DUtil.JsonToObject(property.PropertyType, (string) data), null);
                }
            }
            else
            {
                // Reached only when the property's own name is missing, so a JSON key equal to the
                // property name always wins over the attribute's key name.
                LabObjectAttribute attribute = Attribute.GetCustomAttribute(property, typeof(LabObjectAttribute)) as LabObjectAttribute;
                if ((attribute != null) && jsonData.ContainsKey(attribute.JsonKeyName))
                {
                    JsonData attributeData = jsonData[attribute.JsonKeyName];
                    if (Match(property.DeclaringType, attributeData.GetJsonType()))
                    {
                        property.SetValue(LabObj, attributeData, null);
                    }
                    else
                    {
                        property.SetValue(LabObj, U3DUtil.JsonToObject(property.PropertyType, (string) attributeData), null);
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup order and conversion as ToProperty, applied to a field: own name first, then
        /// the LabObjectAttribute key, otherwise nothing is set.
        /// </summary>
        public static void ToFieldInfo(JsonData jsonData, FieldInfo field, object LabObj)
        {
            if (jsonData.ContainsKey(field.Name))
            {
                JsonData data = jsonData[field.Name];
                if (Match(field.DeclaringType, data.GetJsonType()))
                {
                    field.SetValue(LabObj, data);
                }
                else
                {
                    field.SetValue(LabObj, U3DUtil.JsonToObject(field.FieldType, (string) data));
                }
            }
            else
            {
                LabObjectAttribute attribute = Attribute.GetCustomAttribute(field, typeof(LabObjectAttribute)) as LabObjectAttribute;
                if ((attribute != null) && jsonData.ContainsKey(attribute.JsonKeyName))
                {
                    JsonData attributeData = jsonData[attribute.JsonKeyName];
                    if (Match(field.DeclaringType, attributeData.GetJsonType()))
                    {
                        field.SetValue(LabObj, attributeData);
                    }
                    else
                    {
                        field.SetValue(LabObj, U3DUtil.JsonToObject(field.FieldType, (string) attributeData));
                    }
                }
            }
        }

        public static void ToObject(object obj, JsonData jsonData)
        {
            obj = U3DUtil.JsonToObject(obj.GetType(), jsonData.ToJson());
        }

        /// <summary>
        /// True only when type is generic and the node is not an array; for example a generic type
        /// with an object or string node gives true, while any array node gives false and sends the
        /// caller down the string-parsing path.
        /// </summary>
        private static bool Match(Type type, JsonType jsonType)
        {
            return (type.IsGenericType && (jsonType != JsonType.Array));
        }

        /// <summary>
        /// Builds the key-to-member map for type once; a call for a type already cached does
        /// nothing. Properties and fields go into one dictionary, so a property and a field that
        /// end up with the same key make Dictionary.Add throw, and then nothing is cached for that
        /// type.
        /// </summary>
        private static void AddTypeProperties(Type type)
        {
            if (!type_properties.ContainsKey(type))
            {
                Dictionary<string, PropertyMetadata> dictionary = new Dictionary<string, PropertyMetadata>();
                PropertyInfo[] properties = type.GetProperties();
                for (int i = 0; i < properties.Length; i++)
                {
                    // "Item" is the default name of C# indexers, which need index arguments to be
                    // read.
                    if (properties[i].Name != "Item")
                    {
                        PropertyMetadata metadata = new PropertyMetadata
                        {
                            Info = properties[i],
                            IsField = false
                        };
                        metadata.Attribute = Attribute.GetCustomAttribute(metadata.Info, typeof(LabObjectAttribute)) as LabObjectAttribute;
                        // An attribute with no JsonKeyName is given the member's name, so
                        // ToMemInfFromJson always has a key to look up; this writes into the
                        // attribute instance kept in the metadata.
                        if ((metadata.Attribute != null) && string.IsNullOrEmpty(metadata.Attribute.JsonKeyName))
                        {
                            metadata.Attribute.JsonKeyName = metadata.Info.Name;
                        }
                        // A property Speed marked with key "spd" is stored as "spd", while an
                        // unmarked Speed is stored as "Speed".
                        dictionary.Add((metadata.Attribute != null) ? metadata.Attribute.JsonKeyName : metadata.Info.Name, metadata);
                    }
                }
                FieldInfo[] fields = type.GetFields();
                for (int j = 0; j < fields.Length; j++)
                {
                    PropertyMetadata fieldMetadata = new PropertyMetadata
                    {
                        Info = fields[j],
                        IsField = true
                    };
                    fieldMetadata.Attribute = Attribute.GetCustomAttribute(fieldMetadata.Info, typeof(LabObjectAttribute)) as LabObjectAttribute;
                    if ((fieldMetadata.Attribute != null) && string.IsNullOrEmpty(fieldMetadata.Attribute.JsonKeyName))
                    {
                        fieldMetadata.Attribute.JsonKeyName = fieldMetadata.Info.Name;
                    }
                    dictionary.Add((fieldMetadata.Attribute != null) ? fieldMetadata.Attribute.JsonKeyName : fieldMetadata.Info.Name, fieldMetadata);
                }
                type_properties.Add(type, dictionary);
            }
        }

        /// <summary>
        /// Type is added to type_Member with Add, which throws if the type is already there, so
        /// callers check the cache first as GetLabParamStringKey does.
        /// </summary>
        private static void GetLabParamAttributeMemberInfo(Type type)
        {
            List<MemberInfo> list = new List<MemberInfo>();
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < properties.Length; i++)
            {
                if ((properties[i].Name != "Item") && (Attribute.GetCustomAttribute(properties[i], typeof(global::LabParameterSettingAttribute)) != null))
                {
                    list.Add(properties[i]);
                }
            }
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int j = 0; j < fields.Length; j++)
            {
                if (Attribute.GetCustomAttribute(fields[j], typeof(global::LabParameterSettingAttribute)) != null)
                {
                    list.Add(fields[j]);
                }
            }
            type_Member.Add(type, list);
        }

        /// <summary>
        /// Joins the member values with no separator, properties before fields; for example a
        /// property holding "A" and a field holding 3 give "A3". A type with no such members yields
        /// "".
        /// </summary>
        public static string GetLabParamStringKey(Type type, object dataObj)
        {
            string str = "";
            List<MemberInfo> list = null;
            if (!type_Member.TryGetValue(type, out list))
            {
                GetLabParamAttributeMemberInfo(type);
                list = type_Member[type];
            }
            for (int i = 0; i < list.Count; i++)
            {
                MemberInfo info = list[i];
                if (info is FieldInfo)
                {
                    // Fields are turned into text with ToString(), so a null field value throws
                    // here, while a null property value in the other branch adds nothing because
                    // string concatenation treats null as empty.
                    str = str + (info as FieldInfo).GetValue(dataObj).ToString();
                }
                else
                {
                    str = str + (info as PropertyInfo).GetValue(dataObj, null);
                }
            }
            return str;
        }

        private static Dictionary<string, PropertyMetadata> GetCustomAttribute(Type type)
        {
            Dictionary<string, PropertyMetadata> dictionary = null;
            if (!type_properties.TryGetValue(type, out dictionary))
            {
                AddTypeProperties(type);
                dictionary = type_properties[type];
            }
            // Returns a new dictionary holding only entries whose member has LabObjectAttribute;
            // unmarked members stay in the cache but are never matched, and callers may change the
            // copy without touching the cache.
            return dictionary.Where<KeyValuePair<string, PropertyMetadata>>(x => x.Value.Attribute != null).ToDictionary<KeyValuePair<string, PropertyMetadata>, string, PropertyMetadata>(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// The JSON of an object as LitJson writes it (an array of strings becomes a JSON array).
        /// </summary>
        public static JsonData ToJsonByClass(object obj)
        {
            return JsonMapper.ToObject(JsonMapper.ToJson(obj));
        }

        /// <summary>
        /// Fills obj in place; jsonData must be a JSON object, keys without a marked member are
        /// ignored, and members whose key is missing keep their values.
        /// </summary>
        public static void ToObjFromJson(JsonData jsonData, object obj)
        {
            Type type = obj.GetType();
            Dictionary<string, PropertyMetadata> customAttribute = GetCustomAttribute(obj.GetType());
            foreach (string str in jsonData.Inst_object.Keys)
            {
                if (customAttribute.ContainsKey(str))
                {
                    ToMemInfFromJson(jsonData, customAttribute[str], obj);
                }
            }
        }

        /// <summary>
        /// The member's current value decides how the node is converted, so a member must already
        /// hold a value of the right type; a member holding null matches no branch and is written
        /// back as null.
        /// </summary>
        private static void ToMemInfFromJson(JsonData jsonData, PropertyMetadata memInfo, object LabObj)
        {
            if (jsonData.ContainsKey(memInfo.Attribute.JsonKeyName))
            {
                object memberValue = memInfo.IsField ? (memInfo.Info as FieldInfo).GetValue(LabObj) : (memInfo.Info as PropertyInfo).GetValue(LabObj, null);
                JsonData data = jsonData[memInfo.Attribute.JsonKeyName];
                // Branch order matters: enums, numbers and bool are value types and string is a
                // class, so they are tested before the general branches, and IList and IDictionary
                // before the class branch.
                if (memberValue is Enum)
                {
                    memberValue = (int) data;
                }
                else if (memberValue is string)
                {
                    memberValue = (string) data;
                }
                else if (memberValue is double)
                {
                    memberValue = (double) data;
                }
                else if (memberValue is int)
                {
                    memberValue = (int) data;
                }
                else if (memberValue is uint)
                {
                    // Parses the node's text form; text that does not parse, such as "-1" or
                    // "abc", leaves result at 0, while "42" gives 42.
                    uint result = 0;
                    uint.TryParse(data.ToString(), out result);
                    memberValue = result;
                }
                else if (memberValue is bool)
                {
                    memberValue = (bool) data;
                }
                else if (memberValue is long)
                {
                    memberValue = (long) data;
                }
                else if (memberValue is float)
                {
                    // A float member whose JSON is neither a number nor a string keeps its old
                    // value.
                    if (data.IsDouble)
                    {
                        memberValue = (float) ((double) data);
                    }
                    else if (data.IsInt)
                    {
                        memberValue = (float) ((int) data);
                    }
                    else if (data.IsLong)
                    {
                        memberValue = (float) ((long) data);
                    }
                    else if (data.IsString)
                    {
                        // Convert.ToSingle parses with the current culture, so "1.5" can read
                        // differently under a culture that uses a comma as decimal separator.
                        memberValue = Convert.ToSingle((string) data);
                    }
                }
                else if (memberValue is IList)
                {
                    // An array node is written back to JSON text and parsed into the member's
                    // runtime list type; a string node is taken as JSON text that already holds
                    // the list, such as "[1,2]".
                    if (data.IsArray)
                    {
                        memberValue = U3DUtil.JsonToObject(memberValue.GetType(), data.ToJson());
                    }
                    else if (data.IsString)
                    {
                        memberValue = U3DUtil.JsonToObject(memberValue.GetType(), (string) data);
                    }
                }
                else if (memberValue is IDictionary)
                {
                    // Only a string node leads to conversion; for any other node the dictionary
                    // keeps its old contents.
                    if (data.IsString)
                    {
                        memberValue = U3DUtil.JsonToObject(memberValue.GetType(), data.ToJson());
                    }
                }
                else if ((memberValue != null) && memberValue.GetType().IsClass)
                {
                    // A string node is parsed into a whole new instance; any other node is applied
                    // member by member to the existing instance, which keeps members the JSON does
                    // not name.
                    if (data.IsString)
                    {
                        memberValue = U3DUtil.JsonToObject(memberValue.GetType(), data.ToJson());
                    }
                    else
                    {
                        ToObjFromJson(data, memberValue);
                    }
                }
                else if ((memberValue != null) && memberValue.GetType().IsValueType)
                {
                    if (data.IsString)
                    {
                        memberValue = U3DUtil.JsonToObject(memberValue.GetType(), data.ToJson());
                    }
                    else
                    {
                        // memberValue is a boxed copy of the struct; ToObjFromJson changes that
                        // box, and the write-back below stores it in the member, which carries the
                        // nested changes over.
                        ToObjFromJson(data, memberValue);
                    }
                }
                // The member is written back even when no branch changed memberValue, so a
                // property without a setter throws here whenever its key is present.
                if (memInfo.IsField)
                {
                    (memInfo.Info as FieldInfo).SetValue(LabObj, memberValue);
                }
                else
                {
                    (memInfo.Info as PropertyInfo).SetValue(LabObj, memberValue, null);
                }
            }
        }

        /// <summary>
        /// Cached description of one mapped member: Info holds the PropertyInfo or FieldInfo,
        /// IsField says which of the two casts applies, and Attribute carries the key name when the
        /// member is marked.
        /// </summary>
        internal struct PropertyMetadata
        {
            public MemberInfo Info;
            public bool IsField;
            public Type Type;
            public LabObjectAttribute Attribute;
        }
    }
}
