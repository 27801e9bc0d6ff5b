/*
 * Marks the fields and properties that DataBuilderUtil.ToObject fills from JSON, giving each one's
 * key, default value and concrete type to build.
 */
using System;

namespace SRInputDeviceLib
{
    //成员标注
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class DataMemberAttribute : Attribute
    {
        public string Name;
        public char Seperator = '|';
        public object DefaultValue;
        public DataMemberFlags Flags;
        public Type InstanceType;
        public DataMemberAttribute(string name = null)
        {
            Name = name;
        }
    }
}
