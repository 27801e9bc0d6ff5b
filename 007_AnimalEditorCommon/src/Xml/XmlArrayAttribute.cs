/*
 * Attribute that marks a field or property as an array and carries a HasParentNode flag.
 */
using System;

namespace AnimalEditor.Common.Xml
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class XmlArrayAttribute : Attribute
    {
        public bool HasParentNode { get; set; }
        public XmlArrayAttribute()
        {
        }
    }
}
