using LitJson;

namespace RalvoRo
{
    /// <summary>
    ///  处理JSON数据的类需要继承该接口实现接口方法
    /// </summary>
    public interface IJsonSerializable
    {

        /// <summary>
        /// 对象转换成Json格式
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        JsonData GetJsonData(JsonFlag flag = JsonFlag.ALL);
        /// <summary>
        /// 解析Json对象为C#的对象
        /// </summary>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        void SetJsonData(JsonData jsonData);
    }
}
