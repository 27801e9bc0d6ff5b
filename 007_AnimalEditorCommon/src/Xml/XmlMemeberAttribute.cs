/*
 * Attribute that overrides the XML name of a class, struct, field or property; XmlInfo reads it on
 * fields and on types.
 */
using System;

namespace AnimalEditor.Common.Xml
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property)]
    public class XmlMemeberAttribute : Attribute
    {
        public string Name { get; set; }
        public XmlMemeberAttribute(string name)
        {
            Name = name;
        }
    }
}
