using Common;
using UnityEngine;

namespace UICommon.UI
{
    /// <summary>
    /// 组合插件的stage的根节点
    /// </summary>
    public interface IRuntimeStage
    {
        /// <summary>
        /// 组合插件的stage根节点
        /// </summary>
        GameObject RootCanvas { get; }
    }
}
