/*
 * Reads XML into objects by reflection over public instance fields. XmlInfo first builds a tree
 * describing a type, in which each field becomes a basic, array, list or complex member named by
 * its field name or an XmlMemeber name. XmlConvert then walks the XML against that tree, setting
 * basic values from attributes or element text, gathering repeated elements into arrays or lists,
 * and recursing into complex members. Any attribute or element name that matches no member throws
 * ArgumentException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace AnimalEditor.Common.Xml
{
    public static class XmlConvert
    {
        /// <summary>
        /// Takes the first element in document order, the root included, whose name matches the
        /// type's XML name, so the target may sit nested inside other markup; with no match it
        /// throws.
        /// </summary>
        public static T Deserialize<T>(string xml) where T : new()
        {
            var obj = new T();
            var info = XmlInfo.CreateXmlInfo<T>();

            var xdoc = XDocument.Parse(xml);
            var root = xdoc.Descendants(info.Name).FirstOrDefault();

            if (root == null)
                throw new ArgumentException($"{nameof(xml)} has no elemnt of type {typeof(T)}");
            return Deserialize(root, info, ref obj);
        }

        /// <summary>
        /// Attributes are read before child elements, and only basic members may come as
        /// attributes; a complex member named by an attribute throws.
        /// </summary>
        private static T Deserialize<T>(XElement element, XmlInfo info, ref T obj)
        {
            // State for a run of repeated sibling elements: constructingMember is the collection
            // member being filled, and constructingArrayList holds its items until the run ends.
            XmlInfo constructingMember = null;
            bool constructingArray = false;
            List<object> constructingArrayList = new List<object>();

            foreach (var attr in element.Attributes())
            {
                constructingMember = info.Members.FirstOrDefault(m => m.Name == attr.Name);
                if (constructingMember == null)
                    throw new ArgumentException($"Type {typeof(T)} has no a member named {attr.Name}");
                switch (constructingMember.InfoType)
                {
                    case XmlInfoType.Basic:
                        constructingMember.FieldInfo.SetValue(obj, ConvertToBasicValue(attr.Value, constructingMember.FieldType));
                        break;
                    case XmlInfoType.Complex:
                        throw new ArgumentException($"the member {constructingMember.Name} is complex, but coming in attributes.");
                }
            }

            // A collection is written as consecutive sibling elements, each named after the
            // member, with no wrapper. With fields int[] Ids and string Name, the elements Ids 1,
            // Ids 2, Name x collect 1 and 2, and reaching Name stores Ids as {1, 2}.
            foreach (var subElement in element.Elements())
            {
                if (constructingArray)
                {
                    if (subElement.Name == constructingMember.Name)
                    {
                        DeserializeArrayElement(constructingMember, constructingArrayList, subElement);
                        continue;
                    }
                    else
                    {
                        // The run ended on a different name, so the collection is stored and this
                        // element falls through to be handled as a new member.
                        constructingMember.FieldInfo.SetValue(obj, CreateCollection(constructingMember, constructingArrayList));
                        constructingArray = false;
                    }


                }
                constructingMember = info.Members.Find(m => m.Name == subElement.Name);
                if (constructingMember == null)
                    throw new ArgumentException($"Type {typeof(T)} has no a member named {subElement.Name}");
                switch (constructingMember.InfoType)
                {
                    case XmlInfoType.Basic:
                        // Value joins all text inside the element, including the text of its
                        // descendants.
                        constructingMember.FieldInfo.SetValue(obj, ConvertToBasicValue(subElement.Value, constructingMember.FieldType));
                        break;
                    case XmlInfoType.Array:
                    case XmlInfoType.List:
                        // Clearing is harmless because CreateCollection copies the items into a
                        // new array or list. A member whose elements are split by another element
                        // is stored twice, and the later run replaces the earlier one.
                        constructingArray = true;
                        constructingArrayList.Clear();
                        DeserializeArrayElement(constructingMember, constructingArrayList, subElement);
                        break;
                    case XmlInfoType.Complex:
                        // The instance is typed object, so a struct member is filled inside its
                        // box and that box is what gets stored.
                        var constructingMemberValue = Activator.CreateInstance(constructingMember.FieldType);
                        constructingMember.FieldInfo.SetValue(obj, Deserialize(subElement, constructingMember, ref constructingMemberValue));
                        break;
                }
            }

            // A run that reaches the last child has not been stored yet, so it is stored here.
            if (constructingArray)
            {
                constructingMember.FieldInfo.SetValue(obj, CreateCollection(constructingMember, constructingArrayList));
            }
            return obj;
        }

        private static object CreateCollection(XmlInfo member, List<object> list)
        {
            if (member.InfoType == XmlInfoType.Array)
                return CreateArray(member, list);
            return CreateList(member, list);
        }

        /// <summary>
        /// Array.CreateInstance gives a typed array, such as int[] rather than object[], which the
        /// field's SetValue accepts.
        /// </summary>
        private static Array CreateArray(XmlInfo member, List<object> constructingList)
        {
            var array = Array.CreateInstance(member.ArrayElementType, constructingList.Count);
            for (int i = 0; i < constructingList.Count; i++)
                array.SetValue(constructingList[i], i);
            return array;
        }

        /// <summary>
        /// FieldType is a List&lt;&gt; type here; it is created empty through its parameterless
        /// constructor and filled through the non-generic IList.
        /// </summary>
        private static System.Collections.IList CreateList(XmlInfo member, List<object> constructingList)
        {
            var list = (System.Collections.IList)Activator.CreateInstance(member.FieldType);
            foreach (var item in constructingList)
                list.Add(item);
            return list;
        }

        /// <summary>
        /// Each repeated element becomes one item: basic element types are parsed from the text,
        /// and other types are built from a fresh XmlInfo of the element type and filled
        /// recursively.
        /// </summary>
        private static void DeserializeArrayElement(XmlInfo member, List<object> constructingList, XElement descendant)
        {
            if (XmlInfo.IsBasic(member.ArrayElementType))
            {
                constructingList.Add(ConvertToBasicValue(descendant.Value, member.ArrayElementType));
                return;
            }
            else
            {
                var memeberObj = Activator.CreateInstance(member.ArrayElementType);
                var arrayMember = XmlInfo.CreateXmlInfo(member.ArrayElementType);
                constructingList.Add(Deserialize(descendant, arrayMember, ref memeberObj));
                return;
            }
        }

        /// <summary>
        /// Enums parse by member name or numeric string; other types go through Convert.ChangeType,
        /// which uses the current culture, so decimal separators must match it. Unparsable text
        /// throws.
        /// </summary>
        private static object ConvertToBasicValue(string value, Type basicType)
        {
            if (basicType.IsEnum)
                return Enum.Parse(basicType, value);
            else
                return Convert.ChangeType(value, basicType);
        }
    }

    /// <summary>
    /// Describes how one type or field maps to XML: its name, its kind, the reflected member and,
    /// for complex kinds, its child members.
    /// </summary>
    public class XmlInfo
    {
        public string Name { get; set; }
        public XmlInfoType InfoType { get; set; }

        /// <summary>
        /// Holds the Type for a type-level info and a FieldInfo for a field; FieldInfo is null on a
        /// type-level info, so FieldType and ArrayElementType work only on field-level infos.
        /// </summary>
        public MemberInfo MemberInfo { get; set; }
        public XmlArrayAttribute ArrayAttribute { get; set; }

        public FieldInfo FieldInfo { get { return MemberInfo as FieldInfo; } }
        public Type FieldType { get { return FieldInfo.FieldType; } }

        /// <summary>
        /// Arrays give their element type; otherwise the first generic argument is taken, which for
        /// List&lt;int&gt; is int.
        /// </summary>
        public Type ArrayElementType { get { return FieldType.IsArray ? FieldType.GetElementType() : FieldType.GetGenericArguments()[0]; } }
        public XmlInfoType ArrayElementInfoType { get; set; }
        public List<XmlInfo> Members { get; } = new List<XmlInfo>();

        private XmlInfo() { }

        public static XmlInfo CreateXmlInfo<T>()
        {
            return CreateXmlInfo(typeof(T));
        }

        public static XmlInfo CreateXmlInfo(Type type)
        {
            return InternalCreateXmlInfo(type, null);
        }

        /// <summary>
        /// An XmlMemeber attribute on the field, inherited ones included, replaces the field name
        /// with its own Name; the same rule applies to types below.
        /// </summary>
        private static string GetMemeberNameOfField(FieldInfo fieldInfo)
        {
            string xmlMemeberName = fieldInfo.Name;
            var xmlMemberAttribute = fieldInfo.GetCustomAttributes(typeof(XmlMemeberAttribute), true).FirstOrDefault();
            if (xmlMemberAttribute != null)
            {
                xmlMemeberName = (xmlMemberAttribute as XmlMemeberAttribute)?.Name;
            }
            return xmlMemeberName;
        }

        private static string GetMemberNameOfType(Type type)
        {
            string xmlMemeberName = type.Name;
            var xmlMemberAttribute = type.GetCustomAttributes(typeof(XmlMemeberAttribute), true).FirstOrDefault();
            if (xmlMemberAttribute != null)
            {
                xmlMemeberName = (xmlMemberAttribute as XmlMemeberAttribute)?.Name;
            }
            return xmlMemeberName;
        }

        /// <summary>
        /// With info null, a type-level info is created; a field-level info passed in instead keeps
        /// the field's name and gains the field type's members.
        /// </summary>
        private static XmlInfo InternalCreateXmlInfo(Type type, XmlInfo info)
        {
            info = info ?? new XmlInfo()
            {
                Name = GetMemberNameOfType(type),
                MemberInfo = type,
                InfoType = XmlInfoType.Complex,
            };

            // Properties and non-public fields never map, and fields marked with XmlIgnore are
            // skipped.
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);

            foreach (var fieldInfo in fields.Where(fieldInfo => !fieldInfo.IsDefined(typeof(System.Xml.Serialization.XmlIgnoreAttribute), true)))
            {
                string fieldMemeberName = GetMemeberNameOfField(fieldInfo);
                if (IsBasic(fieldInfo.FieldType))
                {
                    info.Members.Add(new XmlInfo()
                    {
                        Name = fieldMemeberName,
                        MemberInfo = fieldInfo,
                        InfoType = XmlInfoType.Basic,
                    });
                }
                else if (fieldInfo.FieldType.IsArray || (fieldInfo.FieldType.IsGenericType && fieldInfo.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    // Only T[] and List<T> count as collections; other generic or collection types
                    // fall to the complex branch.
                    info.Members.Add(new XmlInfo()
                    {
                        Name = fieldMemeberName,
                        MemberInfo = fieldInfo,
                        InfoType = fieldInfo.FieldType.IsArray ? XmlInfoType.Array : XmlInfoType.List,
                        ArrayAttribute = fieldInfo.GetCustomAttributes(true).OfType<XmlArrayAttribute>().FirstOrDefault() ?? new XmlArrayAttribute(),
                        ArrayElementInfoType = IsBasic(fieldInfo.FieldType) ? XmlInfoType.Basic : XmlInfoType.Complex,
                    });
                }
                else
                {
                    // A complex field is expanded recursively, so a field type that contains
                    // itself, directly or through other fields, never finishes expanding.
                    var newInfo = new XmlInfo()
                    {
                        Name = fieldMemeberName,
                        MemberInfo = fieldInfo,
                        InfoType = XmlInfoType.Complex,
                    };
                    info.Members.Add(InternalCreateXmlInfo(fieldInfo.FieldType, newInfo));
                }
            }

            return info;
        }

        /// <summary>
        /// decimal, DateTime and other non-primitive structs are not basic and are handled as
        /// complex.
        /// </summary>
        internal static bool IsBasic(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string);
        }
    }
}
