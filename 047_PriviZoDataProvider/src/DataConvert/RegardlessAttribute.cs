using System;


namespace PriviZo.DataProvider.DataConvert
{
    //标识一个本该参与序列化的字段不参与序列化
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RegardlessAttribute : Attribute {} //end of class RegardlessAttribute
} //end of namespace PriviZo.DataProvider.DataConvert
