using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// 上下文根的创建器
    /// </summary>
    public interface IContextRootCreator
    {
        /// <summary>
        /// 创建上下文根
        /// </summary>
        /// <param name="parent">父对象</param>
        /// <param name="direction">方向</param>
        /// <returns>创建完成的上下文根</returns>
        GameObject Create(GameObject parent,Direction direction);
    }
}
