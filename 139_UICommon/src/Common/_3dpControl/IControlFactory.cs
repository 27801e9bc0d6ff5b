using UnityEngine;

namespace Common._3dpControl
{
    /// <summary>
    /// 组件创建工厂
    /// </summary>
    public interface IControlFactory
    {
        /// <summary>
        ///     创建所有的3DP插件
        /// </summary>
        /// <returns></returns>
        IControl Create();

        /// <summary>
        ///     创建嵌套的插件
        /// </summary>
        /// <param name="controlTemplate">目标控件</param>
        /// <returns></returns>
        IControl Mount(GameObject controlTemplate);
    }
}
