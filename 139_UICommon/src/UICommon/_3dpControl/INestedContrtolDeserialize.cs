using System;
using Common._3dpControl;
using Newtonsoft.Json.Linq;

namespace UICommon._3dpControl
{
    /// <summary>
    ///     给STD3DP插件使用,范性相关的序列化过程中无法反序列的组件，可使用这个接口。
    ///     例如Dictionary<string,IControl>，IControl是接口类型，Dictionary序列化的时候会把组件按其实际类型组件序列化
    ///     解析的时候，需要创建这个组件的类型，可以使用次口
    /// </summary>
    public interface INestedContrtolDeserialize
    {
        /// <summary>
        ///     转换Jtoken到实际对象
        /// </summary>
        /// <param name="memberType">嵌套组件的类型</param>
        /// <param name="memberName">嵌套组件的名称</param>
        /// <param name="jObject">序列化后的json结构</param>
        /// <returns>实际组件对象</returns>
        IControl OnNestedControlDeserialize(Type memberType, string memberName, JObject jObject);
    }
}
