using UnityEngine;

namespace Common
{
    /// <summary>
    ///     控件信息
    /// </summary>
    public interface IControlInfo
    {
        /// <summary>
        ///     组件类型
        /// </summary>
        string Type { get; }

        /// <summary>
        ///     缩率图
        /// </summary>
        Texture2D ThumbnailTexture { get; }

        /// <summary>
        ///     组件功能信息
        /// </summary>
        string Tooltip { get; }

        /// <summary>
        ///     组件显示的名称
        /// </summary>
        string ControlName { get; }
    }
}
