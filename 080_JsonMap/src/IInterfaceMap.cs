using SimpleJSON;
using UnityEngine;
using UICommon._3dpControl;
using Autofac;

namespace JsonMap
{
    /// <summary>
    /// IInterfaceMap 特殊属性接口
    /// </summary>
    interface IInterfaceMap
    {
        /// <summary>
        /// 将Json实体填充到object中
        /// </summary>
        /// <param name="obj">待填充对象</param>
        /// <param name="jsonNode">Json实体</param>
        /// <returns>填充后的对象</returns>
        object InterfacePopulateObject(object obj, JSONNode jsonNode);
    }
}
