using SimpleJSON;

namespace JsonMap
{
    /// <summary>
    /// 映射接口
    /// </summary>
    public interface IMap
    {
        /// <summary>
        /// 将Json实体填充到object中
        /// </summary>
        /// <param name="obj">待填充对象</param>
        /// <param name="jsonNode">Json实体</param>
        /// <returns>填充后的对象</returns>
        object PopulateObject(object obj, JSONNode jsonNode);
    }
}
