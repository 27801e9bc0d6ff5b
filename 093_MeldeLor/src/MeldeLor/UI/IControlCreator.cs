using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// 控件创建器
    /// </summary>
    public interface IControlCreator
    {
        /// <summary>
        /// 创建对应的控件
        /// </summary>
        /// <returns>返回创建的控件的游戏对象</returns>
        GameObject Create();

        /// <summary>
        /// 创建对应的控件
        /// </summary>
        /// <param name="target">自定义的游戏对象，需要提供和控件绑定的脚本类型</param>
        /// <returns>返回创建的控件的游戏对象</returns>
        GameObject Create(GameObject target);
    }
}
