using System;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace UICommon
{
    /// <summary>
    ///     用于反序列化嵌套组件集合
    /// </summary>
    public interface IListNestedControlDeserialize
    {
        /// <summary>
        ///     反序列枚举集合
        /// </summary>
        /// <param name="memberType">集合类型</param>
        /// <param name="memberName">集合元素名称</param>
        /// <param name="existingList">需要反序列的时候克隆的List对象</param>
        /// <param name="listCapacity">集合初始化总数</param>
        /// <param name="jArray">序列化的Json集合</param>
        /// <returns>反序列的List对象</returns>
        IList OnListNestedControlDeserialize(Type memberType, string memberName, object existingList, int listCapacity,
            JArray jArray);
    }
}
