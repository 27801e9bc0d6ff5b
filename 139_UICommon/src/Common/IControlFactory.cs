using UnityEngine;

namespace Common
{
    /// <summary>
    ///     组件创建接口
    /// </summary>
    internal interface IControlFactory
    {
        /// <summary>
        ///     创建组件
        /// </summary>
        /// <param name="controlType">组件类型</param>
        /// <param name="createCallback">创建回调</param>
        void CreateControl(string controlType, System.Action<GameObject, string> createCallback);
    }
}
