using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// 控件装饰器
    /// </summary>
    public interface IControlDecorator
    {
        /// <summary>
        /// 使用皮肤套装创建控件
        /// </summary>
        /// <param name="skinSuite">皮肤套装</param>
        GameObject CreateWithSkins(ISkinSuite skinSuite);

        /// <summary>
        /// 使用皮肤套装创建控件
        /// </summary>
        /// <param name="target">自定义的游戏对象，需要提供和控件绑定的脚本类型</param>
        /// <param name="skinSuite">皮肤套装</param>
        GameObject CreateWithSkins(GameObject target,ISkinSuite skinSuite);
    }
}
