using UnityEngine;

namespace Common
{
    /// <summary>
    /// 组件上下文
    /// </summary>
    public interface IRuntimeContext
    {
        /// <summary>
        /// 编辑后的组件
        /// </summary>
        object Target { get; set; }

        /// <summary>
        /// 组件对应的node节点
        /// </summary>
        GameObject gameObject { get; set; }

        /// <summary>
        /// 运行
        /// </summary>
        void Run();

        /// <summary>
        /// 退出运行
        /// </summary>
        void Exit();
    }
}
