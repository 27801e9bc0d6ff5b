using System;


namespace PriviZo.DataProvider.DataConvert
{
    //把一个class标识为必须进行序列化和反序列化的数据结构类
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public class DataStructAttribute : Attribute {} //end of class DataStructAttribute
} //end of namespace PriviZo.DataProvider.DataConvert
