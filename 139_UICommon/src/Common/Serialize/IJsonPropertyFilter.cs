using System;

namespace Common.Serialize
{
    /// <summary>
    ///     序列过滤规则
    /// </summary>
    public interface IJsonPropertyFilter
    {
        /// <summary>
        ///     获取是否支持过滤
        /// </summary>
        /// <param name="type">序列化的类型</param>
        /// <returns>如果支持返回True,否则返回false</returns>
        bool CanFilter(Type type);

        /// <summary>
        ///     是否过滤
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        /// <returns>如果属性存在返回true,否则返回false</returns>
        bool Filter(string propertyName);
    }
}
